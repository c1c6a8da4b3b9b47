// Stand-in for EntityFramework6.Npgsql (not served by any registry): the Entity Framework 6 provider for
// PostgreSQL. It writes SQL for the command trees this program produces, every value a parameter, and
// hands the commands to Npgsql. A node it does not handle throws NotSupportedException naming it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;

namespace Npgsql
{
    public class NpgsqlServices : DbProviderServices
    {
        public static readonly NpgsqlServices Instance = new NpgsqlServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // A fixed token is returned without touching the connection, whereas the real provider
            // opens it and reads the server version.
            return "15";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new NpgsqlProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new NpgsqlCommand();
            command.CommandText = new SqlGenerator(command).Generate(commandTree);
            foreach (var parameter in commandTree.Parameters)
            {
                var kind = ((PrimitiveType)parameter.Value.EdmType).PrimitiveTypeKind;
                command.Parameters.Add(new NpgsqlParameter(parameter.Key, (DbType)Enum.Parse(typeof(DbType), kind.ToString())));
            }
            return CreateCommandDefinition(command);
        }
    }

    internal class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        /// <summary>
        /// Only three store types are declared, so GetStoreType's First throws for any other
        /// primitive kind, such as bool or decimal; the real manifest maps many more.
        /// </summary>
        private const string Types = "<ProviderManifest Namespace=\"Npgsql\" xmlns=\"http://schemas.microsoft.com/ado/2006/04/edm/providermanifest\"><Types>"
            + "<Type Name=\"int4\" PrimitiveTypeKind=\"Int32\" /><Type Name=\"text\" PrimitiveTypeKind=\"String\"><FacetDescriptions>"
            + "<MaxLength DefaultValue=\"1073741823\" Constant=\"true\" /><Unicode DefaultValue=\"true\" Constant=\"true\" />"
            + "<FixedLength DefaultValue=\"false\" Constant=\"true\" /></FacetDescriptions></Type><Type Name=\"timestamp\" PrimitiveTypeKind=\"DateTime\">"
            + "<FacetDescriptions><Precision DefaultValue=\"6\" Constant=\"true\" /></FacetDescriptions></Type></Types></ProviderManifest>";

        public NpgsqlProviderManifest() : base(XmlReader.Create(new StringReader(Types)))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            return TypeUsage.CreateDefaultTypeUsage(GetStoreTypes().First(t => t.PrimitiveTypeKind == kind));
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // This throws for every information type, including the store schema definition and
            // mapping that the real manifest supplies.
            throw new NotSupportedException(informationType);
        }
    }

    internal class SqlGenerator
    {
        private readonly NpgsqlCommand command;
        private readonly Dictionary<string, string> groupVariables = new Dictionary<string, string>();

        public SqlGenerator(NpgsqlCommand command)
        {
            this.command = command;
        }

        public string Generate(DbCommandTree tree)
        {
            var query = tree as DbQueryCommandTree;
            var insert = tree as DbInsertCommandTree;
            var update = tree as DbUpdateCommandTree;
            var delete = tree as DbDeleteCommandTree;
            if (query != null)
            {
                return Sql(query.Query);
            }
            if (insert != null)
            {
                var clauses = insert.SetClauses.Cast<DbSetClause>();
                return "INSERT INTO " + From(insert.Target) + " (" + string.Join(", ", clauses.Select(c => Column(c.Property)))
                    + ") VALUES (" + string.Join(", ", clauses.Select(c => Sql(c.Value))) + ")" + Returning(insert.Returning);
            }
            if (update != null)
            {
                return "UPDATE " + From(update.Target) + " SET " + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c => Column(c.Property) + " = " + Sql(c.Value)))
                    + " WHERE " + Sql(update.Predicate) + Returning(update.Returning);
            }
            return "DELETE FROM " + From(delete.Target) + " WHERE " + Sql(delete.Predicate);
        }

        private string Sql(DbExpression e)
        {
            // Comparisons stop at equals and greater-than; LessThan, NotEquals, Not, Like, Case
            // and the other kinds that the real provider translates fall to the throw below.
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    var set = ((DbScanExpression)e).Target;
                    return Quote(set.Schema) + "." + Quote(set.Table ?? set.Name);
                case DbExpressionKind.Project:
                    var project = (DbProjectExpression)e;
                    return "SELECT " + Columns(project.Projection) + " FROM " + From(project.Input);
                case DbExpressionKind.Filter:
                    var filter = (DbFilterExpression)e;
                    return "SELECT * FROM " + From(filter.Input) + " WHERE " + Sql(filter.Predicate);
                case DbExpressionKind.Sort:
                    var sort = (DbSortExpression)e;
                    return "SELECT * FROM " + From(sort.Input) + OrderBy(sort.SortOrder);
                case DbExpressionKind.Limit:
                    var limit = (DbLimitExpression)e;
                    var sorted = limit.Argument as DbSortExpression;
                    return (sorted != null ? Sql(sorted) : "SELECT * FROM (" + Sql(limit.Argument) + ") AS \"Limit\"") + " LIMIT " + Sql(limit.Limit);
                case DbExpressionKind.Distinct:
                    return "SELECT DISTINCT * FROM (" + Sql(((DbDistinctExpression)e).Argument) + ") AS \"Distinct\"";
                case DbExpressionKind.GroupBy:
                    var group = (DbGroupByExpression)e;
                    if (group.Keys.Count > 0)
                    {
                        // Only key-less grouping, such as one count over a whole input, is
                        // written; the real provider also groups by keys.
                        throw new NotSupportedException("GroupBy with keys");
                    }
                    var row = (RowType)((CollectionType)group.ResultType.EdmType).TypeUsage.EdmType;
                    groupVariables[group.Input.GroupVariableName] = group.Input.VariableName;
                    return "SELECT " + string.Join(", ", group.Aggregates.Select((a, i) => Aggregate(a) + " AS " + Quote(row.Properties[i].Name)))
                        + " FROM " + From(group.Input.Expression, group.Input.VariableName);
                case DbExpressionKind.Element:
                    return "(" + Sql(((DbElementExpression)e).Argument) + ")";
                case DbExpressionKind.Property:
                    var property = (DbPropertyExpression)e;
                    return Sql(property.Instance) + "." + Quote(property.Property.Name);
                case DbExpressionKind.VariableReference:
                    string name = ((DbVariableReferenceExpression)e).VariableName, groupName;
                    return Quote(groupVariables.TryGetValue(name, out groupName) ? groupName : name);
                case DbExpressionKind.Equals:
                    return Binary(((DbComparisonExpression)e).Left, " = ", ((DbComparisonExpression)e).Right);
                case DbExpressionKind.GreaterThan:
                    return Binary(((DbComparisonExpression)e).Left, " > ", ((DbComparisonExpression)e).Right);
                case DbExpressionKind.And:
                    return Binary(((DbAndExpression)e).Left, " AND ", ((DbAndExpression)e).Right);
                case DbExpressionKind.Or:
                    return Binary(((DbOrExpression)e).Left, " OR ", ((DbOrExpression)e).Right);
                case DbExpressionKind.Plus:
                    return Binary(((DbArithmeticExpression)e).Arguments[0], " + ", ((DbArithmeticExpression)e).Arguments[1]);
                case DbExpressionKind.IsNull:
                    return "(" + Sql(((DbIsNullExpression)e).Argument) + " IS NULL)";
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.Constant:
                    var parameter = command.Parameters.AddWithValue("c" + command.Parameters.Count, ((DbConstantExpression)e).Value);
                    return "@" + parameter.ParameterName;
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Function:
                    var function = (DbFunctionExpression)e;
                    // IndexOf is the only canonical function here, and strpos takes the searched
                    // string first, hence the swapped arguments.
                    if (function.Function.FullName == "Edm.IndexOf")
                    {
                        return "strpos(" + Sql(function.Arguments[1]) + ", " + Sql(function.Arguments[0]) + ")";
                    }
                    throw new NotSupportedException(function.Function.FullName);
            }
            throw new NotSupportedException(e.ExpressionKind.ToString());
        }

        private string Binary(DbExpression left, string op, DbExpression right)
        {
            return "(" + Sql(left) + op + Sql(right) + ")";
        }

        private string From(DbExpressionBinding binding)
        {
            return From(binding.Expression, binding.VariableName);
        }

        private string From(DbExpression input, string variable)
        {
            return (input is DbScanExpression ? Sql(input) : "(" + Sql(input) + ")") + " AS " + Quote(variable);
        }

        private string Columns(DbExpression projection)
        {
            var row = projection as DbNewInstanceExpression;
            if (row == null)
            {
                return Sql(projection) + " AS \"Value\"";
            }
            var names = ((RowType)row.ResultType.EdmType).Properties;
            return string.Join(", ", row.Arguments.Select((a, i) => Sql(a) + " AS " + Quote(names[i].Name)));
        }

        private string OrderBy(IList<DbSortClause> keys)
        {
            return " ORDER BY " + string.Join(", ", keys.Select(k => Sql(k.Expression) + (k.Ascending ? "" : " DESC")));
        }

        private string Aggregate(DbAggregate aggregate)
        {
            var function = ((DbFunctionAggregate)aggregate).Function;
            // Count is the only aggregate; Sum, Min, Max and Avg, which the real provider writes,
            // throw here.
            if (function.Name != "Count")
            {
                throw new NotSupportedException(function.FullName);
            }
            return "count(" + Sql(aggregate.Arguments[0]) + ")";
        }

        private string Column(DbExpression property)
        {
            return Quote(((DbPropertyExpression)property).Property.Name);
        }

        private string Returning(DbExpression returning)
        {
            return returning == null ? "" : " RETURNING " + Columns(returning);
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }
    }
}
