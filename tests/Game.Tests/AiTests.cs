// The agents' own AI part: the decision graph InitializationScript walks.
using graphIA;
using Xunit;

namespace Tests
{
    public class AiTests : GameTest
    {
        [Theory]
        [InlineData(true, true, false, false, Action.Attack)]
        [InlineData(false, true, true, false, Action.EvasiveSearch)]
        [InlineData(false, true, false, true, Action.EvasiveMove)]
        [InlineData(false, false, true, true, Action.DirectSearch)]
        [InlineData(false, false, true, false, Action.AwayFromTheBall)]
        public void DecisionGraphPicksTheActionFromTheFourAnswers(bool iGot, bool heGot, bool here, bool there, Action expected)
        {
            // Starts a match past practice and lets 0.1 s run, so the first agent and its
            // InitializationScript exist.
            Run("click Menu StartMatchPress", "click \"Main Camera\" skip", "wait 0.1");
            var brain = Camera<PersonalCameraScript>().agents[0].GetComponent<InitializationScript>();

            // Each row sets all four answers; for example, the first row has iGotIt and heGotIt
            // both true and expects Attack.
            brain.isHere = here;
            brain.isThere = there;
            brain.heGotIt = heGot;
            brain.iGotIt = iGot;

            // No frames run between the four writes and this read, so the test expects the action
            // to follow from the answers at once.
            Assert.Equal(expected, brain.currAction);
        }
    }
}
