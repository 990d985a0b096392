/*
 * Runs OperatorLevel.exe against a fresh seeded database with an operator id, password, host and
 * port as its four arguments, and checks its output. The level ends the line for each valid
 * operator, a wrong password prints other non-empty text, and three arguments or a non-numeric id
 * print the same header line followed by different second lines.
 */
using Xunit;

namespace Tests
{
    public class OperatorLevelTests
    {
        [Fact]
        public void PrintsTheLevelOfEachOperatorAndFailsAWrongPassword()
        {
            string database = StandIn.NewDatabase();
            string engineer = StandIn.Run("OperatorLevel.exe", "1 secret localhost 8025", database);
            string reception = StandIn.Run("OperatorLevel.exe", "2 desk localhost 8025", database);
            string wrong = StandIn.Run("OperatorLevel.exe", "1 desk localhost 8025", database);

            Assert.EndsWith(" 40", engineer.TrimEnd());
            Assert.EndsWith(" 10", reception.TrimEnd());
            // Both successful runs share their first 15 characters, and a failed log-on must print
            // neither that prefix nor the level 40.
            Assert.Equal(engineer.Substring(0, 15), reception.Substring(0, 15));
            Assert.DoesNotContain(engineer.Substring(0, 15), wrong);
            Assert.DoesNotContain("40", wrong);
            Assert.NotEmpty(wrong.Trim());
        }

        [Fact]
        public void FewerThanFourArgumentsOrABadIdPrintTheHeaderLine()
        {
            string[] usage = StandIn.Run("OperatorLevel.exe", "1 secret localhost").Split('\n');
            string[] error = StandIn.Run("OperatorLevel.exe", "x secret localhost 8025").Split('\n');

            Assert.Equal(usage[0], error[0]);
            Assert.NotEqual(usage[1], error[1]);
            // Only the bad id produces a message that mentions the format; the short argument list
            // prints something else under the same header.
            Assert.Contains("format", error[1]);
        }
    }
}
