// The agents' own AI parts: the decision graph InitializationScript walks, and AIAgent walking a
// character through its planned targets.
using graphIA;
using Play;
using UnityEngine;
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
            Run("click Menu StartMatchPress", "click \"Main Camera\" skip", "wait 0.1");
            var brain = Camera<PersonalCameraScript>().agents[0].GetComponent<InitializationScript>();

            brain.isHere = here;
            brain.isThere = there;
            brain.heGotIt = heGot;
            brain.iGotIt = iGot;

            Assert.Equal(expected, brain.currAction);
        }

        [Fact]
        public void AgentWalksToItsTargetsInOrderAndDropsEachOnArrival()
        {
            AIAgent walker = null;
            Transform first = null, second = null;
            EngineHost.Build(() =>
            {
                GameObject agent = Object.Instantiate(Prefabs.Character(Shoot.CharacterType.Boy, Role.ArenaAgent), Vector3.zero, Quaternion.identity);
                agent.GetComponent<AIMovement>().enabled = false;
                walker = agent.GetComponent<AIAgent>();
                first = new GameObject("first").transform;
                first.position = new Vector3(2, 0, 0);
                second = new GameObject("second").transform;
                second.position = new Vector3(2, 0, 3);
            });
            walker.posList.Add(first);
            walker.posList.Add(second);

            for (int frame = 0; frame < 100 && walker.posList.Count == 2; frame++) EngineHost.Step();
            Assert.Same(second, Assert.Single(walker.posList));
            Assert.True((walker.transform.position - first.position).magnitude <= 0.4f);

            for (int frame = 0; frame < 200 && walker.posList.Count == 1; frame++) EngineHost.Step();
            Assert.Empty(walker.posList);
            Assert.True((walker.transform.position - second.position).magnitude <= 0.4f);
            EngineHost.Run(0.5f);
            Assert.Equal(Vector3.zero, walker.GetComponent<CharacterMovement>().moveInput);
        }
    }
}
