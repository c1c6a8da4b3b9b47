-- The shop's tables, as DatabaseEntities maps them (Models/Model.ssdl), and the admin user (password hashed
-- as Models/PasswordHash keeps it).
CREATE TABLE "Items" ("Id" serial PRIMARY KEY, "Name" text, "Catagory" text, "Color" text, "Size" int, "Price" int,
    "Piece" int, "Details" text, "Picture" text, "picture2" text, "picture3" text, "Quantity" int);
CREATE TABLE "Users" ("Id" serial PRIMARY KEY, "fName" text, "lName" text, "Email" text, "Password" text, "DOB" text,
    "Confirm_Password" text, "Gender" text, "Picture" text, "Type" text, "Contact" text, "Address" text);
CREATE TABLE "wishlists" ("Id" serial PRIMARY KEY, "custId" int, "Picture" text, "itemId" int);
CREATE TABLE "Receipts" ("Id" serial PRIMARY KEY, "ItemId" int, "CustId" int, "Date" timestamp, "Total" int,
    "Quantity" int, "Count" int, "Picture" text);
CREATE TABLE "Catagories" ("Id" serial PRIMARY KEY, "Name" text, "Picture" text);
CREATE TABLE "Likes" ("Id" serial PRIMARY KEY, "CustId" int NOT NULL, "ItemId" int NOT NULL, "Like1" int NOT NULL);
CREATE TABLE "AdminReplies" ("Id" serial PRIMARY KEY, "userID" int NOT NULL, "Reply" text, "date" timestamp, "messageID" int NOT NULL);
CREATE TABLE "UserReplies" ("Id" serial PRIMARY KEY, "userID" int NOT NULL, "Reply" text, "date" timestamp, "messageID" int NOT NULL);
CREATE TABLE "AdminMessages" ("Id" serial PRIMARY KEY, "userID" int NOT NULL, "message" text, "date" timestamp);
CREATE TABLE "UserMessages" ("Id" serial PRIMARY KEY, "userID" int NOT NULL, "message" text, "date" timestamp);
INSERT INTO "Users" ("fName", "lName", "Email", "Password", "Confirm_Password", "Picture", "Type")
    VALUES ('Jane', 'Doe', 'admin@shop.example', 'tzO+Gbpjr3ps2NmZmHHmvA==:OZK4wpp8hcz9tRT6/Q4fYwRv+CF00cp9V1ftpYI2FLw=',
    'tzO+Gbpjr3ps2NmZmHHmvA==:OZK4wpp8hcz9tRT6/Q4fYwRv+CF00cp9V1ftpYI2FLw=', '/images/Profile.jpg', 'Admin');
