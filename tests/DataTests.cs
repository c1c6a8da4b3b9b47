/*
 * Runs LINQ queries through DatabaseEntities, AdminRepository and UserRepository against the live
 * database. The cases are ordering by like count, distinct colours, word search, comparison with
 * null, a missing row, and insert, update and delete. Each instance seeds items under its own
 * unique category, so other rows do not upset the counts.
 */
using System;
using System.Linq;
using MvcApplication2.Models;
using Xunit;

namespace MvcApplication2.Tests
{
    // The SQL that the provider stand-in writes, against PostgreSQL through DatabaseEntities and the repositories.
    public class DataTests
    {
        private readonly DatabaseEntities db = new DatabaseEntities();
        private readonly string type = Browser.Unique("Type");

        public DataTests()
        {
            // This waits for the site to answer, starting it if needed, before any query runs.
            new Browser();
        }

        private Item Seed(string name, string color, int likes)
        {
            var item = new Item { Name = name, Catagory = type, Color = color };
            new AdminRepository().AddItem(item);
            for (var i = 0; i < likes; i++)
            {
                // Each like gets a different CustId: 0, 1, 2 and so on.
                db.Likes.Add(new Like { CustId = i, ItemId = item.Id, Like1 = 1 });
            }
            db.SaveChanges();
            return item;
        }

        [Fact]
        public void MostLikedFirstTakesThree()
        {
            // top is the highest like count of any item, or 0 on an empty table. Seeding top+1 and
            // top+2 likes, say 5 and 6 when top is 4, puts the two new items first and second.
            var top = db.Likes.ToList().GroupBy(l => l.ItemId).Select(g => g.Count()).DefaultIfEmpty(0).Max();
            var second = Seed("Second", "Red", top + 1);
            var first = Seed("First", "Red", top + 2);
            var liked = db.Items.OrderByDescending(x => x.Likes.Count).Take(3).ToList();
            Assert.Equal(3, liked.Count);
            Assert.Equal(new[] { first.Id, second.Id }, liked.Take(2).Select(i => i.Id));
        }

        [Fact]
        public void DistinctColours()
        {
            Seed("One", type, 0);
            Seed("Two", type, 0);
            var colors = db.Items.Select(x => x.Color).Distinct().ToList();
            // Both items share the unique colour, which must appear exactly once among the
            // distinct colours.
            Assert.Single(colors, type);
            Assert.Equal(colors.Count, colors.Distinct().Count());
        }

        [Fact]
        public void SearchMatchesNameColourOrCategory()
        {
            var byName = Seed(type + "Name", "Grey", 0);
            var byColour = Seed("Coat", type + "Colour", 0);
            var repository = new UserRepository();
            Assert.Equal(new[] { byName.Id }, repository.Search(type + "Name").Select(i => i.Id));
            Assert.Equal(new[] { byColour.Id }, repository.Search(type + "Colour").Select(i => i.Id));
            Assert.Equal(2, repository.Search(type).Count);
            // An item matched by two of the words is still returned once.
            Assert.Equal(2, repository.Search(type + "Name " + type).Count);
        }

        [Fact]
        public void EqualsMatchesANullColumn()
        {
            var plain = Seed("Plain", null, 0);
            Seed("Red", "Red", 0);
            // A null colour must select the item whose Color is NULL, and not the Red one.
            Assert.Equal(new[] { plain.Id }, new UserRepository().Colors(type, null).Select(i => i.Id));
        }

        [Fact]
        public void FirstWithNoRowThrows()
        {
            // No item has id -1, so Shop's lookup must throw as First does on an empty result.
            Assert.Throws<InvalidOperationException>(() => new UserRepository().Shop(-1));
        }

        [Fact]
        public void InsertReturnsItsIdThenUpdateAndDelete()
        {
            var item = Seed("New", "Red", 1);
            Assert.True(item.Id > 0);
            item.Price = 7;
            new AdminRepository().clickUpdated(item);
            Assert.Equal(7, new UserRepository().Shop(item.Id).Price);
            new AdminRepository().Remove(item.Id);
            // Removing an item must also delete its likes.
            Assert.Empty(db.Likes.Where(l => l.ItemId == item.Id).ToList());
            Assert.Throws<InvalidOperationException>(() => new UserRepository().Shop(item.Id));
        }
    }
}
