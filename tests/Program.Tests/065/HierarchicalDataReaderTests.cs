/*
 * Tests a data reader that walks a DataSet as a tree. Each top-level row of the query's table
 * exposes, under a subquery's name, a nested reader over the child rows whose join column matches.
 * The query comes either from descriptors built by hand or from a RELAX NG grammar whose generator
 * attributes name the query and its nested subqueries. The reader adds a DataRelation to the
 * DataSet while it is open and removes it on disposal. The last test checks that resource storage
 * is chosen by the root URI's scheme.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using CyvaVio.MobileCs.Common;
using CyvaVio.MobileCs.Common.DataServiceContracts;
using Xunit;

namespace Program.Tests.P065
{
    public class HierarchicalDataReaderTests
    {
        /// <summary>
        /// Two clients and three engagements share the Id column; the engagement rows are out of
        /// client order, so the reader has to match them by Id rather than by position.
        /// </summary>
        static DataSet ClientsAndEngagements()
        {
            var data = new DataSet();
            var clients = data.Tables.Add("Client");
            clients.Columns.Add("Id", typeof(int));
            clients.Columns.Add("Name", typeof(string));
            clients.Rows.Add(1, "Adams");
            clients.Rows.Add(2, "Baker");
            var engagements = data.Tables.Add("Engagement");
            engagements.Columns.Add("Id", typeof(int));
            engagements.Columns.Add("Code", typeof(string));
            engagements.Rows.Add(2, "AUDIT");
            engagements.Rows.Add(1, "TAX");
            engagements.Rows.Add(2, "PAYROLL");
            return data;
        }

        /// <summary>
        /// Client is the top table and Engagement a subquery joined on Id, with no deeper
        /// subqueries.
        /// </summary>
        static HierarchicalQueryDescriptor Query() =>
            new HierarchicalQueryDescriptor("Client", new[] { new HierarchicalSubQueryDescriptor("Engagement", new[] { "Id" }, new HierarchicalSubQueryDescriptor[0]) });

        [Fact]
        public void EachTopRowReadsItsOwnChildRowsThroughTheSubQueryColumn()
        {
            var data = ClientsAndEngagements();
            var read = new List<string>();
            using (IDataReader reader = new HierarchicalDataReader(data, Query()))
            {
                while (reader.Read())
                {
                    // Reading the subquery column gives a reader over only this client's
                    // engagements.
                    var children = (IDataReader)reader["Engagement"];
                    var codes = new List<string>();
                    while (children.Read()) codes.Add((string)children["Code"]);
                    read.Add(reader["Name"] + ":" + string.Join(",", codes));
                }
                // While the reader is open, the DataSet holds the one relation the reader added.
                Assert.Equal(1, data.Relations.Count);
            }
            // Child rows come in table order, so the second client reads AUDIT before PAYROLL.
            Assert.Equal(new[] { "Adams:TAX", "Baker:AUDIT,PAYROLL" }, read);
            Assert.Equal(0, data.Relations.Count); // disposing removes the relation it added
            Assert.Equal("{Query: Client SubQueries: (Engagement)}", Query().ToString());
        }

        [Fact]
        public void OrdinalsFollowColumnChainsAndUnknownNamesGiveMinusOneOrNull()
        {
            using (var reader = new HierarchicalDataReader(ClientsAndEngagements(), Query()))
            {
                Assert.True(reader.Read());
                // An unknown column gives −1, and reading ordinal −1 gives null rather than an
                // exception.
                Assert.Equal(-1, reader.GetOrdinal("Missing"));
                Assert.Null(reader.GetValue(-1));
                // A chain of names goes through the subquery column into the child table's Code.
                Assert.NotEqual(-1, reader.GetOrdinal(new[] { "Engagement", "Code" }));
                // A chain that goes on past a plain column is refused, and so is an empty chain.
                Assert.Throws<ArgumentOutOfRangeException>(() => reader.GetOrdinal(new[] { "Name", "X", "Code" }));
                Assert.Throws<ArgumentException>(() => reader.GetOrdinal(new string[0]));
            }
            // A DataSet without the query's top table is refused when the reader is built.
            Assert.Throws<ArgumentOutOfRangeException>(() => new HierarchicalDataReader(new DataSet(), Query()));
        }

        [Fact]
        public void ASubQueryNestedInAGrammarSubQueryReadsItsOwnRows()
        {
            var grammar = new XmlDocument();
            grammar.LoadXml(
                "<grammar xmlns='http://relaxng.org/ns/structure/1.0' xmlns:g='http://mobilecs.cyvavio.com/metadata/xml_generator_1'>" +
                "<start><ref name='client'/></start>" +
                "<define name='client' g:uri='clients/{Id}.xml' g:query='Client'><element name='client'>" +
                "<element name='Name'><text/></element>" +
                "<zeroOrMore g:subquery='Engagement(Id)'><element name='engagement'>" +
                "<element name='Code'><text/></element>" +
                "<zeroOrMore g:subquery='Task(Code)'><element name='task'><element name='Step'><text/></element></element></zeroOrMore>" +
                "</element></zeroOrMore>" +
                "</element></define></grammar>");
            // The single resource definition's base query is Client with an Engagement subquery on
            // Id, and inside that a Task subquery joined on Code.
            var query = new ExtendedRngGrammar(grammar).ResourceDefinitions.Single().BaseQuery;

            var data = ClientsAndEngagements();
            var tasks = data.Tables.Add("Task");
            tasks.Columns.Add("Code", typeof(string));
            tasks.Columns.Add("Step", typeof(string));
            // Two tasks belong to TAX and one to AUDIT; PAYROLL has none.
            tasks.Rows.Add("TAX", "Gather");
            tasks.Rows.Add("TAX", "File");
            tasks.Rows.Add("AUDIT", "Plan");
            var read = new List<string>();
            using (IDataReader reader = new HierarchicalDataReader(data, query))
            {
                while (reader.Read())
                {
                    var engagements = (IDataReader)reader["Engagement"];
                    while (engagements.Read())
                    {
                        // The nested subquery is read from the engagement reader, not from the top
                        // reader.
                        var steps = (IDataReader)engagements["Task"];
                        var names = new List<string>();
                        while (steps.Read()) names.Add((string)steps["Step"]);
                        read.Add(reader["Name"] + "/" + engagements["Code"] + ":" + string.Join(",", names));
                    }
                }
            }
            // An engagement without tasks still appears, with nothing after its colon.
            Assert.Equal(new[] { "Adams/TAX:Gather,File", "Baker/AUDIT:Plan", "Baker/PAYROLL:" }, read);
        }

        [Fact]
        public void ResourceStorageIsChosenByTheRootsScheme()
        {
            // An http root gives HTTP storage, and an ftp root is refused.
            Assert.IsType<HttpResourceStorage>(ResourceStorage.Create(new Uri("http://localhost/datasets/"), null, "test"));
            Assert.Throws<ArgumentOutOfRangeException>(() => ResourceStorage.Create(new Uri("ftp://localhost/"), null, "test"));
        }
    }
}
