/*
 * Checks DefinitionManager's per-module caption tables, its two field counts, ConvertService and
 * PluginManager against one seeded SQLite database. xUnit builds the Database fixture through
 * IClassFixture before this class's tests run, so FGS_DB points at the seeded file before
 * DefinitionManager reads anything. GoodsCountPlugin is compiled into the test assembly, so
 * PluginManager's scan of the program folder finds it. That plug-in makes the goods count 35,
 * while the customer count comes from the stored value raised to twenty.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Torvoza.Core;
using Xunit;

namespace Torvoza.Eip.Tests
{
    /// <summary>
    /// One database from src/schema.sql for all tests, made and named in FGS_DB before the first
    /// call, since DefinitionManager caches what it reads for the whole process.
    /// </summary>
    public class Database
    {
        public Database()
        {
            // A new GUID file name stops leftovers from earlier runs from mixing into this
            // database.
            string Source = "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            // Set before seeding, because Generic reads FGS_DB each time it opens a connection.
            Environment.SetEnvironmentVariable("FGS_DB", Source);
            using (SqliteConnection Conn = new SqliteConnection(Source))
            {
                Conn.Open();
                // The relative path resolves against the working directory, so schema.sql has to
                // sit there when the tests run.
                Run(Conn, File.ReadAllText("schema.sql"));
                // Each entry is ModuleType, OldCaption and Caption. There is one row per module,
                // plus a second goods row with an empty caption that the module table test expects
                // to be left out.
                string[][] Rows =
                {
                    new[] { "goods", "Field1", "Colour" },
                    new[] { "goods", "Field2", "" },
                    new[] { "customer", "Field1", "Region" },
                    new[] { "supply", "Field1", "Origin" },
                    new[] { "businessman", "Field1", "Team" },
                    new[] { "Warehouse", "Field1", "Shelf" },
                    new[] { "CustomerVIP", "Field1", "Tier" },
                };
                foreach (string[] Row in Rows)
                {
                    Run(Conn, "INSERT INTO ReportOutputItemCustomize (ModuleType, OldCaption, Caption) VALUES (@p0, @p1, @p2)", Row);
                }
                // Both counts are stored as 12. Goods shows the plug-in value replacing it, and
                // customer shows it raised to 20.
                Run(Conn, "INSERT INTO Options (Name, Data) VALUES (@p0, @p1)", "GoodsInfoDefinitionCount", "12");
                Run(Conn, "INSERT INTO Options (Name, Data) VALUES (@p0, @p1)", "CustomerInfoDefinitionCount", "12");
            }
        }

        static void Run(SqliteConnection Conn, string Sql, params string[] Values)
        {
            SqliteCommand Cmd = Conn.CreateCommand();
            Cmd.CommandText = Sql;
            for (int i = 0; i < Values.Length; i++)
            {
                Cmd.Parameters.AddWithValue("@p" + i, Values[i]);
            }
            Cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// A plug-in in the test assembly's folder that overrides the goods count only.
    /// </summary>
    public class GoodsCountPlugin : DefinitionManagerExtendObject
    {
        /// <summary>
        /// Found because PluginManager matches a class's direct base type by its simple name.
        /// </summary>
        public override object GoodsDefinitionCountExtend()
        {
            return 35;
        }
    }

    public class DefinitionManagerTests : IClassFixture<Database>
    {
        static string[] Pairs(DataTable Table)
        {
            // Joins each row as OldCaption=Caption in row order, so each assertion also checks the
            // order and the number of rows.
            return Table.Rows.Cast<DataRow>().Select(Row => Row["OldCaption"] + "=" + Row["Caption"]).ToArray();
        }

        [Fact]
        public void EachModuleTableHoldsOnlyItsNamedPairs()
        {
            Assert.Equal(new[] { "Field1=Colour" }, Pairs(DefinitionManager.GetGoodsDefinitionTable()));
            Assert.Equal(new[] { "Field1=Region" }, Pairs(DefinitionManager.GetCustomerDefinitionTable()));
            Assert.Equal(new[] { "Field1=Origin" }, Pairs(DefinitionManager.GetSupplyDefinitionTable()));
            Assert.Equal(new[] { "Field1=Team" }, Pairs(DefinitionManager.GetBusinessManDefinitionTable()));
            Assert.Equal(new[] { "Field1=Shelf" }, Pairs(DefinitionManager.GetWarehouseCustomTable()));
            Assert.Equal(new[] { "Field1=Tier" }, Pairs(DefinitionManager.GetCustomerVIPDefinitionTable()));
        }

        [Fact]
        public void PluginCountReplacesStoredSetting()
        {
            Assert.Equal(35, DefinitionManager.GetGoodsDefinitionCount());
        }

        [Fact]
        public void StoredCountBelowTwentyGivesTwenty()
        {
            // The stored 12 is raised to 20, and the plug-in leaves this count alone.
            Assert.Equal(20, DefinitionManager.GetCustomerDefinitionCount());
        }

        [Fact]
        public void ConvertToIntReadsWholeNumbersOnly()
        {
            Assert.Equal(25, ConvertService.ConvertToInt("25"));
            // A long is formatted with the invariant culture and then parsed back. DBNull and null
            // both fail to parse and give 0.
            Assert.Equal(25, ConvertService.ConvertToInt(25L));
            Assert.Equal(0, ConvertService.ConvertToInt("abc"));
            Assert.Equal(0, ConvertService.ConvertToInt(DBNull.Value));
            Assert.Equal(0, ConvertService.ConvertToInt(null));
        }

        [Fact]
        public void PluginLookupPassesOverFilesThatAreNoAssembly()
        {
            // A text file with a .dll name makes the scan hit BadImageFormatException and move on
            // to the next file.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "junk.dll"), "no assembly");
            Assert.IsType<GoodsCountPlugin>(new PluginManager.PluginManager().GetBaseType("DefinitionManagerExtendObject"));
            // No class in the folder derives from a type with this name, so the scan ends with
            // null.
            Assert.Null(new PluginManager.PluginManager().GetBaseType("NoSuchBase"));
        }
    }
}
