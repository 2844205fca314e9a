/*
 * Loads TB_POINT through IcosComm.InitTagAddress and looks tags up by name with GetTagAddress and
 * by point with GetTagNameByIndex. InitTagAddress returns true only when at least one named row
 * was loaded. It returns false for an unknown database type, a missing database, or a table of
 * unnamed rows.
 */
using Xunit;

namespace BEMSDataGateway.Tests
{
    public class TagTableTests
    {
        [Fact]
        public void Loads_TB_POINT_from_SQL_Server_by_column_position()
        {
            using (var ws = new Workspace())
            {
                ws.Exec("INSERT INTO TB_POINT VALUES(1,2,30,0,'AHU_T'); INSERT INTO TB_POINT VALUES(1,2,31,6,'')");
                var icos = new IcosComm();

                // The first argument selects the database type; 1 works here, while 2 is refused
                // below.
                Assert.True(icos.InitTagAddress(1, "127.0.0.1", "BEMS", "sa", "bems"));

                // Type and state start at -1, so reading back 0 proves that the lookup wrote them.
                int channel = 0, controller = 0, type = -1, point = 0, state = -1;
                Assert.True(icos.GetTagAddress("AHU_T", ref channel, ref controller, ref type, ref point, ref state));
                // Channel 1, controller 2 and point 30 come from the first three columns of the
                // AHU_T row.
                Assert.Equal(new[] { 1, 2, 0, 30, 0 }, new[] { channel, controller, type, point, state });
                Assert.Equal("AHU_T", icos.GetTagNameByIndex(30));
                // A row without a tag name is indexed by its point but holds no tag.
                Assert.Equal("", icos.GetTagNameByIndex(31));
                // An empty name is never found, even though a row with an empty name exists.
                Assert.False(icos.GetTagAddress("", ref channel, ref controller, ref type, ref point, ref state));
            }
        }

        [Fact]
        public void An_unknown_database_type_or_a_missing_database_loads_nothing()
        {
            using (var ws = new Workspace())
            {
                ws.Exec("INSERT INTO TB_POINT VALUES(1,2,30,0,'AHU_T')");

                Assert.False(new IcosComm().InitTagAddress(2, "127.0.0.1", "BEMS", "sa", "bems"));
                // A database name that does not exist gives false rather than an exception.
                Assert.False(new IcosComm().InitTagAddress(1, "127.0.0.1", "Missing", "sa", "bems"));
                // Only unnamed rows: nothing is loaded.
                ws.Exec("DELETE FROM TB_POINT; INSERT INTO TB_POINT VALUES(1,2,31,6,'')");
                Assert.False(new IcosComm().InitTagAddress(1, "127.0.0.1", "BEMS", "sa", "bems"));
            }
        }
    }
}
