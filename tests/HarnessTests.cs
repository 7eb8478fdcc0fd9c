/*
 * Runs the data layer's stored-procedure calls with the console captured, and compares the
 * parameter names on each written line with what the chosen properties or SqlParameter[] arrays
 * should give. xunit builds a new instance for each test, so the constructor sets console output
 * and runs both singletons' Init again first. Sections turns the captured text into sections of
 * lines of names. AssertCounts checks those sections against prefixes of AllNames.
 */
using Microsoft.Data.SqlClient;
using ObjectExtensions;
using PaddedwallDAL;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TestHarness;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tests share the singletons and the console, so they stay in this one class, whose tests
    /// xunit never runs in parallel.
    /// </summary>
    public class HarnessTests
    {
        /// <summary>
        /// A count of n means the first n of these names. Their order does not matter, since
        /// AssertCounts sorts both sides.
        /// </summary>
        private static readonly string[] AllNames =
            { "StringValue", "IntValue", "FloatValue", "BoolValue", "DateTimeValue", "AnotherString" };

        private static BLL BLL => Singleton<BLLSingleton>.Instance.BLL;

        public HarnessTests()
        {
            // Must be set before any capture, or Global.WriteLine goes to the debug output and
            // Sections finds no lines.
            Global.IsConsoleApp = true;
            Singleton<PWConnectionStringleton>.Instance.Init("Test", "localhost", "master");
            // This runs after the connection-string Init because PWConnString is null until that
            // has run.
            Singleton<BLLSingleton>.Instance.Init(Singleton<PWConnectionStringleton>.Instance.PWConnString);
        }

        /// <summary>
        /// Runs the action with the console captured, and returns, for what precedes the first "----"
        /// line and for each section after one, the parameter names of each line that
        /// ExecuteStoredProc wrote.
        /// </summary>
        private static string[][][] Sections(Action action)
        {
            var writer = new StringWriter();
            var console = Console.Out;
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            // Splitting on the dashes gives one more section than there are separator lines. Only
            // lines for the procedure named test are parsed.
            return writer.ToString().Split("---------------------------------")
                .Select(section => Regex.Matches(section, @"^test \((\d+) params\):(.*)$", RegexOptions.Multiline)
                    .Select(line =>
                    {
                        // For "test (2 params): @A=1, @B=x" this gives A and B, and the count 2
                        // must equal the number of names found.
                        var names = Regex.Matches(line.Groups[2].Value, @"@(\w+)=").Select(m => m.Groups[1].Value).ToArray();
                        Assert.Equal(int.Parse(line.Groups[1].Value), names.Length);
                        return names;
                    })
                    .ToArray())
                .ToArray();
        }

        /// <summary>
        /// Checks that each section holds five entities, each with the first count names of AllNames.
        /// </summary>
        private static void AssertCounts(Action action, params int[] counts)
        {
            // Skip(1) drops the text before the first separator, so counts holds one number per
            // later section. For example, 6, 0, 6 expects three sections of five lines each, with
            // the middle section's lines naming nothing.
            var sections = Sections(action).Skip(1).ToArray();
            Assert.Equal(counts.Length, sections.Length);
            for (var i = 0; i < counts.Length; i++)
            {
                Assert.Equal(5, sections[i].Length);
                foreach (var names in sections[i])
                    Assert.Equal(AllNames.Take(counts[i]).OrderBy(n => n), names.OrderBy(n => n));
            }
        }

        [Fact]
        public void StartUpBuildsTheConnectionStringAndAnOfflineBLL()
        {
            var decoded = Singleton<PWConnectionStringleton>.Instance.PWConnString.ConnectionString.Base64Decode();
            var builder = new SqlConnectionStringBuilder(decoded);
            Assert.Equal("localhost", builder.DataSource);
            Assert.Equal("master", builder.InitialCatalog);
            Assert.Equal("Test", builder.ApplicationName);
            Assert.True(builder.IntegratedSecurity);
            Assert.False(BLL.CanReadWriteDB);
        }

        [Fact]
        public void TestEntity1ChoosesPropertiesByBulkType()
        {
            AssertCounts(BLL.TestEntity1, 6, 0, 6);
        }

        [Fact]
        public void TestEntity2UsesSqlParametersUnlessUseBulkType()
        {
            AssertCounts(BLL.TestEntity2, 5, 5, 5, 6, 0, 6);
        }

        [Fact]
        public void TestEntity3PicksTheNamedArrayOrFallsBack()
        {
            AssertCounts(BLL.TestEntity3, 5, 5, 2, 5);
        }

        private class RuleEntity
        {
            public int Settable { get; set; }
            public string Fixed { get; private set; } = "x";
            public SqlParameter[] SqlParameters => new[] { new SqlParameter("@FromArray", 1) };
        }

        [Fact]
        public void HaveSetMethodSkipsAPropertyWithoutAPublicSetter()
        {
            var entities = new[] { new RuleEntity() };
            // UseBulkType ignores the SqlParameters array, so ALL gives Settable and Fixed.
            // GetSetMethod returns only public setters, so HaveSetMethod drops Fixed.
            var all = Sections(() => BLL.ExecuteStoredProc(entities, "test", BulkInsertType.ALL, ParamPrecedence.UseBulkType)).Single().Single();
            var settable = Sections(() => BLL.ExecuteStoredProc(entities, "test", BulkInsertType.HaveSetMethod, ParamPrecedence.UseBulkType)).Single().Single();
            Assert.Equal(new[] { "Fixed", "Settable" }, all.OrderBy(n => n));
            Assert.Equal(new[] { "Settable" }, settable);
        }

        [Fact]
        public void AMissingNamedArrayFallsBackToSqlParameters()
        {
            // No SqlParameter[] property is named Missing, so FindParamProperty falls back to
            // SqlParameters. Its single parameter is used, although ALL would otherwise choose two
            // properties.
            var names = Sections(() => BLL.ExecuteStoredProc(new[] { new RuleEntity() }, "test", BulkInsertType.ALL,
                ParamPrecedence.None, "Missing")).Single().Single();
            Assert.Equal(new[] { "FromArray" }, names);
        }
    }
}
