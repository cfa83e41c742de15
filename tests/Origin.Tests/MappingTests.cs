/*
 * Exercises Mapping.Map across its shapes: a DataTable to a list or array, a DataRow or a string
 * dictionary to an object, an object to another class, and one dictionary into another. It also
 * checks that unmappable targets and unparsable values throw. Each test uses a fresh Mapping, and
 * Table builds a new DataTable on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Origin.Mapper;
using Xunit;

namespace Origin.Tests
{
    public class MappingTests
    {
        public class Person
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public DateTime Born;
        }

        public class PersonView
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        public class Basket
        {
            public IList<string> Items { get; set; }
        }

        /// <summary>
        /// Column id is lower case while Person has Id, and row 2 has DBNull for Born. Together
        /// these exercise case-insensitive name matching and null handling.
        /// </summary>
        static DataTable Table()
        {
            DataTable table = new DataTable();
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Born", typeof(DateTime));
            table.Rows.Add(1, "Li", new DateTime(1990, 1, 2));
            table.Rows.Add(2, "Wang", DBNull.Value);
            return table;
        }

        [Fact]
        public void MapsTablesRowsDictionariesAndClasses()
        {
            Mapping mapping = new Mapping();
            List<Person> list = mapping.Map<List<Person>>(Table());
            Assert.Equal(2, list.Count);
            Assert.Equal("Wang", list[1].Name);
            Assert.Equal(new DateTime(1990, 1, 2), list[0].Born);
            // A DBNull cell leaves Born at default(DateTime) instead of failing the row.
            Assert.Equal(default(DateTime), list[1].Born);

            Person[] array = mapping.Map<Person[]>(Table());
            Assert.Equal(new[] { 1, 2 }, Array.ConvertAll(array, p => p.Id));

            Person row = mapping.Map<Person>(Table().Rows[1]);
            Assert.Equal(2, row.Id);

            // The key name differs in case from Name, and the values are text parsed into int and
            // DateTime. Born is a public field, so fields are filled as well as properties.
            Person fromText = mapping.Map<Person>(new Dictionary<string, string> { { "Id", "7" }, { "name", "Zhao" }, { "Born", "2001-03-04" } });
            Assert.Equal(7, fromText.Id);
            Assert.Equal("Zhao", fromText.Name);
            Assert.Equal(new DateTime(2001, 3, 4), fromText.Born);

            PersonView view = mapping.Map(fromText, new PersonView());
            Assert.Equal(7, view.Id);
            Assert.Equal("Zhao", view.Name);

            Dictionary<string, string> text = new Dictionary<string, string> { { "Id", "3" }, { "Name", "x" } };
            // With object as the value type, the strings are copied unchanged rather than parsed.
            Dictionary<string, object> values = mapping.Map<Dictionary<string, object>>(text);
            Assert.Equal(new object[] { "3", "x" }, new[] { values["Id"], values["Name"] });
            Dictionary<string, string> existing = new Dictionary<string, string> { { "Id", "1" }, { "Kept", "y" } };
            // Mapping into an existing dictionary overwrites only matching keys: Id 4 becomes "4"
            // and Kept stays "y".
            mapping.Map(new Dictionary<string, object> { { "Id", 4 } }, existing);
            Assert.Equal(new[] { "4", "y" }, new[] { existing["Id"], existing["Kept"] });

            // The source's null Items is copied over the target's non-null list rather than
            // skipped.
            Assert.Null(mapping.Map(new Basket(), new Basket { Items = new[] { "a" } }).Items);
        }

        [Fact]
        public void UnmappableTypesAndBadValuesThrow()
        {
            Mapping mapping = new Mapping();
            // A table cannot become an int, so Map throws InvalidOperationException. A non-numeric
            // Id only has to throw some exception.
            Assert.Throws<InvalidOperationException>(() => mapping.Map<int>(Table()));
            Assert.ThrowsAny<Exception>(() => mapping.Map<Person>(new Dictionary<string, string> { { "Id", "seven" } }));
        }
    }
}
