// Power jobs in an arena match, run as the example runs them: the player's character
// chosen in the menu, powers taken by walking into them, a ball thrown by swipe and released by the
// throw clip's event, and a hit where the flying ball meets a character.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;
using Character = Shoot.CharacterType;
using PowerType = BasePowerScript.PowerType;

namespace Tests
{
    public class PowersTests : GameTest
    {
        public PowersTests() { Fresh(); }

        static void Fresh()
        {
            MenuScript.showTipsDialogs = false;
            MenuScript.firstCatch = false;
        }

        static PersonalCameraScript Arena { get { return Camera<PersonalCameraScript>(); } }
        static GameObject Player { get { return Arena.player.gameObject; } }

        /// <summary>Every character bought; the player's chosen in the menu, the menu's clicks, and the match past its countdown.</summary>
        void Go(Character type, params string[] menu)
        {
            SetProfile("char1_buyed, char2_buyed, char3_buyed, char4_buyed, char5_buyed, char6_buyed, char7_buyed, char8_buyed", 1, 1, 1, 1, 1, 1, 1, 1);
            Run("load 0");
            Fresh();
            Run("click Menu enableMainMenu", "click Menu enablePickCharMenu");
            Run(Enumerable.Repeat("rightCharacter", (int)type).Concat(menu).Select(click => "click Menu " + click).ToArray());
            Run("click Menu StartMatchPress", "click \"Main Camera\" skip", "wait 3.1");
        }

        static string Wait(float seconds) { return FormattableString.Invariant($"wait {seconds}"); }

        /// <summary>The court's next power (one every 2.5 s), the random powers seeded again until one of the type appears.</summary>
        GameObject Power(PowerType type)
        {
            for (int seed = 0; seed < 20; seed++)
            {
                GameObject[] before = GameObject.FindGameObjectsWithTag("Power");
                Run("seed " + seed);
                GameObject power = null;
                for (int i = 0; i < 30 && power == null; i++)
                {
                    Run("wait 0.1");
                    power = GameObject.FindGameObjectsWithTag("Power").Except(before).FirstOrDefault();
                }
                if (power != null && power.GetComponent<BasePowerScript>().type == type) return power;
            }
            throw new InvalidOperationException("no " + type + " power");
        }

        /// <summary>The player walks into a power of the type.</summary>
        void PlayerGets(PowerType type) { Bring(Power(type), Arena.player.position); }

        static string Colour(GameObject character) { return character.GetComponent<Powers>().cube.GetComponent<SkinnedMeshRenderer>().material.color.ToString(); }

        // fire, ice, poison and special are the shooter's for 7 s and colour the ball in its hand, even one back from out of
        // court with the shared ball material, and no other ball; the power is gone
        [Theory]
        [InlineData(PowerType.Fire, "RGBA(1.000, 0.000, 0.000, 1.000)")]
        [InlineData(PowerType.Ice, "RGBA(0.000, 0.000, 1.000, 1.000)")]
        [InlineData(PowerType.Poison, "RGBA(0.000, 1.000, 0.000, 1.000)")]
        [InlineData(PowerType.Special, "RGBA(1.000, 0.922, 0.016, 1.000)")]
        public void APowerTakenIsTheShootersForSevenSecondsAndColoursTheBallInHand(PowerType type, string colour)
        {
            Go(Character.Soldier, "addOpponnents");
            GameObject ball = Arena.balls[0], power = Power(type);
            ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -30);
            Run("wait 0.5");
            PlayerTakes(ball);
            Bring(power, Arena.player.position);
            Arena.CancelInvoke("createPower"); // no later power lands on the player while this one lasts

            Shoot shoot = Player.GetComponent<Shoot>();
            Assert.True(power == null);
            Assert.True(shoot.pickpower.isPlaying);
            Assert.Equal(type, shoot.power);
            Assert.Equal(type, ball.GetComponent<BallScript>().power);
            Assert.Equal(colour, ball.GetComponent<MeshRenderer>().material.color.ToString());
            Assert.Equal(Color.white, Arena.balls[1].GetComponent<MeshRenderer>().material.color);
            Assert.Equal(type == PowerType.Fire, ball.GetComponent<TrailRenderer>().enabled);
            Assert.Equal(type == PowerType.Fire, ball.transform.Find("Particle System (3)").GetComponent<ParticleSystem>().enableEmission);
            Run("wait 6.9");
            Assert.Equal(type, shoot.power);
            Run("wait 0.2");
            Assert.Equal(PowerType.None, shoot.power);
        }

        // a life adds one up to 3; the player's new heart beats and the heartbeat plays
        [Theory]
        [InlineData(1, 2, "heart2IconImage")]
        [InlineData(2, 3, "heart3IconImage")]
        [InlineData(3, 3, null)]
        public void ALifeAddsOneUpToThree(int lives, int after, string heart)
        {
            Go(Character.Boy);
            Shoot shoot = Player.GetComponent<Shoot>();
            shoot.lifes = lives;
            GameObject power = Power(PowerType.Life);
            Bring(power, Arena.player.position);

            Assert.True(power == null);
            Assert.Equal(after, shoot.lifes);
            Assert.Equal(PowerType.None, shoot.power);
            foreach (string icon in new[] { "heart2IconImage", "heart3IconImage" })
                Assert.Equal(icon == heart, ((Image)typeof(PersonalCameraScript).GetField(icon).GetValue(Arena)).GetComponent<Animator>().triggersSet.Contains("beat"));
            Assert.True(Player.GetComponent<Powers>().heartbeat.isPlaying);
            Assert.Equal(1, Arena.lifesTaked);
        }

        // the boy's and girl's special power (one case for both): animator speed 1.5 from the pick-up for its 7 s timer
        [Fact]
        public void BoyAndGirlSpeedUpUntilTheirTimerEnds()
        {
            Go(Character.Girl);
            PlayerGets(PowerType.Special);
            Animator animator = Player.GetComponent<Animator>();
            Assert.Equal(1.5f, animator.speed);
            Run("wait 5.9");
            Assert.Equal(1.5f, animator.speed);
            Run("wait 1.2");
            Assert.Equal(1f, animator.speed);
        }

        // the ninja's katana is out for its 10 s timer, and a ball above 0.4 reaching the blade turns back toward its thrower
        [Fact]
        public void NinjaKatanaTurnsABallBackTowardItsThrower()
        {
            Go(Character.Ninja, "addOpponnentsLvl", "addOpponnentsLvl");
            GameObject agent = Arena.agents[0], ball = Arena.balls[0];
            Powers powers = Player.GetComponent<Powers>();
            PlayerGets(PowerType.Special);
            float drawn = Time.time;
            Run("wait 0.3");
            Assert.True(powers.triggerNinja.enabled && Player.GetComponent<Animator>().GetBool("GetKatana"));
            Assert.Same(powers.hand, powers.katana.parent);

            AgentThrows(agent, ball, Player);
            Bring(ball, powers.triggerNinja.transform.position);
            Vector3 v = ball.GetComponent<Rigidbody>().velocity, back = agent.transform.position - ball.transform.position;
            Assert.True(Vector3.Angle(new Vector3(v.x, 0, v.z), new Vector3(back.x, 0, back.z)) < 5);
            Assert.Same(Player, ball.GetComponent<BallScript>().shootedBy);
            Assert.True(powers.slashKatana.playing);
            Assert.Contains("SwimKatana", Player.GetComponent<Animator>().triggersSet);

            Run(Wait(drawn + 8.9f - Time.time));
            Assert.True(powers.triggerNinja.enabled);
            Run("wait 0.5");
            Assert.False(powers.triggerNinja.enabled || Player.GetComponent<Animator>().GetBool("GetKatana"));
            Assert.Same(powers.chest, powers.katana.parent);
        }

        // the elf's special power brings the other side's free balls to the elf; a ball in a hand stays
        [Fact]
        public void ElfBringsTheOtherSidesFreeBallsToItself()
        {
            Go(Character.Elf, "addOpponnents", "addOpponnents");
            GameObject power = Power(PowerType.Special);
            GameObject held = Arena.balls.First(b => b.transform.parent != null);
            Transform hand = held.transform.parent;
            var free = Arena.balls.Where(b => b.transform.parent == null && !b.GetComponent<BallScript>().isOnPlayerSide).ToList();
            Assert.NotEmpty(free);
            Bring(power, Arena.player.position);

            Vector3 elf = Arena.player.position;
            Assert.Same(hand, held.transform.parent);
            foreach (GameObject ball in free)
            {
                Assert.Equal(elf.y + 0.3f, ball.transform.position.y, 2);
                Assert.InRange(Mathf.Abs(ball.transform.position.x - elf.x) + Mathf.Abs(ball.transform.position.z - elf.z), 0, 0.6f);
            }
            Assert.Equal(2 * free.Count, EngineHost.SceneObjects().Count(g => g.name == "elfEffect(Clone)"));
        }

        // the monster's hand and the alien's flight hold the character a special ball hits until the timer ends, a
        // second time as long as the first
        [Theory]
        [InlineData(Character.Monster, "hand(Clone)", 6, false)]
        [InlineData(Character.Alien, "AlienPower(Clone)", 7, true)]
        public void ASpecialBallHoldsTheHitCharacterUntilTheTimerEnds(Character type, string effect, float seconds, bool lifted)
        {
            Go(type);
            GameObject agent = Arena.agents[0], ball = Arena.balls[0];
            PlayerTakes(ball);
            PlayerGets(PowerType.Special);
            Throw(ball, agent);

            CharacterMovement walk = agent.GetComponent<CharacterMovement>();
            Rigidbody body = agent.GetComponent<Rigidbody>();
            Assert.NotNull(agent.transform.Find(effect));
            Assert.True(walk.stay);
            Assert.Equal(lifted, !body.useGravity && (body.constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition);
            if (lifted) Assert.Equal(0.2f, agent.transform.position.y, 3);
            Run(Wait(seconds - 1.1f));
            Assert.True(walk.stay);
            Run("wait 0.2");
            Assert.Null(agent.transform.Find(effect));
            Assert.False(walk.stay);
            Assert.True(body.useGravity);

            agent.GetComponent<Shoot>().lifes = 2;
            PlayerTakes(ball);
            PlayerGets(PowerType.Special);
            Throw(ball, agent);
            Run(Wait(seconds - 1.1f));
            Assert.True(walk.stay);
        }

        // the mummy's hurricane drags the characters within 2.4 of the hit one until its timer ends
        [Fact]
        public void MummyHurricaneDragsThoseInRange()
        {
            Go(Character.Mummy);
            GameObject agent = Arena.agents[0], ball = Arena.balls[0];
            PlayerTakes(ball);
            PlayerGets(PowerType.Special);
            agent.transform.position = Arena.player.position + new Vector3(0, 0, 2.2f);
            Throw(ball, agent);
            Transform hurricane = agent.transform.Find("huracan(Clone)");
            Assert.True(agent.GetComponent<CharacterMovement>().stay);

            Run("wait 0.5");
            Powers powers = Player.GetComponent<Powers>();
            Assert.True(powers.drag);
            Assert.Same(hurricane, powers.Posicion);
            Vector3 apart = hurricane.position - Arena.player.position;
            Assert.True(new Vector3(apart.x, 0, apart.z).magnitude < 1.5f);
            Run("wait 5");
            Assert.False(powers.drag);
            Run("wait 0.7");
            Assert.Null(agent.transform.Find("huracan(Clone)"));
            Assert.False(agent.GetComponent<CharacterMovement>().stay);
        }

        // the soldier's explosion stuns the characters within 2 for its 6 s timer and pushes the bodies within its radius
        [Fact]
        public void SoldierExplosionStunsThoseWithinTwoAndPushesBodies()
        {
            Go(Character.Soldier, "addOpponnents");
            GameObject agent = Arena.agents[0], ball = Arena.balls[0], loose = Arena.balls[1];
            PlayerTakes(ball);
            PlayerGets(PowerType.Special);
            agent.transform.position = Arena.player.position + new Vector3(0, 0, 1.5f);
            Throw(ball, agent);
            Transform explosion = agent.transform.Find("explosion(Clone)");
            Run("wait 0.04");

            Behaviour[] controls = { Player.GetComponent<Shoot>(), Player.GetComponent<TouchLogic>(), Player.GetComponent<ThirdPersonCharacter>(), Player.GetComponent<JoystickPlayerController>() };
            Assert.NotNull(Player.transform.Find("StunStars(Clone)"));
            Assert.True(Player.GetComponent<Animator>().GetBool("Stun"));
            Assert.All(controls, c => Assert.False(c.enabled));
            Vector3 push = loose.GetComponent<Rigidbody>().velocity, away = loose.transform.position - explosion.position;
            Assert.True(Vector3.Angle(new Vector3(push.x, 0, push.z), new Vector3(away.x, 0, away.z)) < 1);

            Run("wait 4.8");
            Assert.All(controls, c => Assert.False(c.enabled));
            Run("wait 0.3");
            Assert.Null(Player.transform.Find("StunStars(Clone)"));
            Assert.All(controls, c => Assert.True(c.enabled));
        }

        // the spaceman's special ball carries the hit character in a force sphere that keeps its speed, takes a life
        // from those it hits (scoring for the player) and lets go after its 6 s timer
        [Fact]
        public void SpacemanForceSphereCarriesTheHitCharacterHitsOthersAndLetsGo()
        {
            Go(Character.Spaceman, "addOpponnents");
            GameObject agent = Arena.agents[0], other = Arena.agents[1], ball = Arena.balls[0];
            PlayerTakes(ball);
            PlayerGets(PowerType.Special);
            Throw(ball, agent);
            float hit = Time.time;

            GameObject sphere = agent.transform.parent.gameObject;
            Assert.NotNull(sphere.GetComponent<ForceSphere>());
            Assert.False(agent.GetComponent<CapsuleCollider>().enabled || agent.GetComponent<AIAgent>().enabled);
            Assert.True(agent.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal("7", Arena.pointsText.text);

            Bring(other, sphere.transform.position + new Vector3(0.5f, 0, 0));
            Assert.Equal(1, other.GetComponent<Shoot>().lifes);
            Assert.Equal("14", Arena.pointsText.text);
            Vector3 v = sphere.GetComponent<Rigidbody>().velocity, away = sphere.transform.position - other.transform.position;
            Assert.Equal(2, v.magnitude, 3);
            Assert.True(Vector3.Dot(v, away) > 0);
            Vector3 from = sphere.transform.position;
            Run("wait 1");
            Assert.Equal(2, (sphere.transform.position - from).magnitude, 1);
            Assert.Equal(sphere.transform.position + new Vector3(0, -0.26f, 0), agent.transform.position);

            Run(Wait(hit + 5.1f - Time.time));
            Assert.True(sphere == null);
            Assert.Null(agent.transform.parent);
            Assert.True(agent.GetComponent<CapsuleCollider>().enabled && agent.GetComponent<AIAgent>().enabled);
            Assert.False(agent.GetComponent<Rigidbody>().isKinematic);
        }

        // a character the force sphere takes while frozen is let go; a later ice ball freezes it for its 5 s again
        [Fact]
        public void AFreezeAfterTheForceSphereLetGoEndsOnItsTimer()
        {
            Go(Character.Spaceman);
            GameObject agent = Arena.agents[0], ball = Arena.balls[0];
            CharacterMovement walk = agent.GetComponent<CharacterMovement>();
            agent.GetComponent<Shoot>().lifes = 3;
            PlayerTakes(ball);
            PlayerGets(PowerType.Special);
            agent.GetComponent<Powers>().freezePlayer(); // as an ice ball's hit gives it
            Throw(ball, agent);
            Assert.NotNull(agent.transform.parent);
            Run("wait 5.2");
            Assert.Null(agent.transform.parent);
            Assert.True(walk.enabled);

            PlayerTakes(ball);
            PlayerGets(PowerType.Ice);
            Throw(ball, agent);
            Assert.False(walk.enabled);
            Run("wait 4.1");
            Assert.True(walk.enabled);
        }

        // an ice (5 s), poison (5 s, slowed) or fire (2 s) ball takes effect on the character it hits; when the timer
        // ends setNormal gives back its colour, speed and controls, but not to a character left with no lives
        [Theory]
        [InlineData(PowerType.Ice, 5, "RGBA(0.000, 0.000, 1.000, 1.000)", 1f, false, 1)]
        [InlineData(PowerType.Ice, 5, "RGBA(0.000, 0.000, 1.000, 1.000)", 1f, false, 0)]
        [InlineData(PowerType.Poison, 5, "RGBA(0.000, 1.000, 0.000, 1.000)", 0.3f, true, 1)]
        [InlineData(PowerType.Fire, 2, "RGBA(1.000, 0.000, 0.000, 1.000)", 1f, true, 1)]
        public void APoweredBallTakesEffectUntilItsTimerEnds(PowerType type, float seconds, string colour, float speed, bool moves, int lives)
        {
            Go(Character.Boy);
            GameObject agent = Arena.agents[0], ball = Arena.balls[0];
            PlayerTakes(ball);
            PlayerGets(type);
            Throw(ball, agent);
            agent.GetComponent<Shoot>().lifes = lives;
            Arena.CancelInvoke("createPower"); // no life power reaches the hit agent while the test waits
            foreach (GameObject power in GameObject.FindGameObjectsWithTag("Power")) UnityEngine.Object.Destroy(power);

            Behaviour[] controls = { agent.GetComponent<Shoot>(), agent.GetComponent<CharacterMovement>(), agent.GetComponent<AIAgent>(), agent.GetComponent<AIMovement>() };
            Animator animator = agent.GetComponent<Animator>();
            Assert.Equal(colour, Colour(agent));
            Assert.Equal(speed, animator.speed);
            Assert.All(controls, c => Assert.Equal(moves, c.enabled));
            Run(Wait(seconds - 1.1f));
            Assert.Equal(colour, Colour(agent));
            Run("wait 0.2");
            bool restored = lives > 0;
            Assert.Equal(restored ? Color.white.ToString() : colour, Colour(agent));
            Assert.Equal(restored ? 1f : speed, animator.speed);
            Assert.Equal(restored || moves, animator.enabled);
            Assert.All(controls, c => Assert.Equal(restored || moves, c.enabled));
        }

        // an agent takes the ice power; its ice ball freezes the player's chosen control scheme for 5 s, and a
        // second ice ball once the first freeze ended as long
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnAgentsIceBallFreezesThePlayersControls(bool joystick)
        {
            Go(Character.Boy, joystick ? new[] { "addOpponnentsLvl", "addOpponnentsLvl" } : new[] { "addOpponnentsLvl", "addOpponnentsLvl", "setAccelerometerMoveType" });
            GameObject agent = Arena.agents[0], ball = Arena.balls[0];
            Bring(Power(PowerType.Ice), agent.transform.position);
            Assert.Equal(PowerType.Ice, agent.GetComponent<Shoot>().power);
            AgentThrows(agent, ball, Player);
            Hit(ball, Player);

            Behaviour scheme = joystick ? Player.GetComponent<JoystickPlayerController>() : Player.GetComponent<ThirdPersonUserControl>();
            Behaviour[] controls = { scheme, Player.GetComponent<Shoot>(), Player.GetComponent<TouchLogic>(), Player.GetComponent<ThirdPersonCharacter>() };
            Assert.Equal(2, Player.GetComponent<Shoot>().lifes);
            Assert.Equal("RGBA(0.000, 0.000, 1.000, 1.000)", Colour(Player));
            Assert.All(controls, c => Assert.False(c.enabled));
            Run("wait 3.9");
            Assert.All(controls, c => Assert.False(c.enabled));
            Run("wait 0.2");
            Assert.All(controls, c => Assert.True(c.enabled));

            AgentThrows(agent, ball, Player);
            Hit(ball, Player);
            Run("wait 3.9");
            Assert.All(controls, c => Assert.False(c.enabled));
        }

        // a hit shields the player for 3 s: a second ball meanwhile drops off without taking a life
        [Fact]
        public void AHitShieldsThePlayerForThreeSeconds()
        {
            Go(Character.Boy, "addOpponnents", "addOpponnentsLvl", "addOpponnentsLvl");
            GameObject first = Arena.balls[0], second = Arena.balls[1];
            Arena.agents[1].transform.position += new Vector3(2, 0, 0);
            AgentThrows(Arena.agents[0], first, Player);
            Hit(first, Player);
            float hit = Time.time;
            Shoot shoot = Player.GetComponent<Shoot>();
            Powers powers = Player.GetComponent<Powers>();
            Assert.Equal(2, shoot.lifes);
            Assert.True(powers.protection);

            AgentThrows(Arena.agents[1], second, Player);
            Hit(second, Player);
            Run("wait 0.02");
            Assert.Equal(2, shoot.lifes);
            Vector3 v = second.GetComponent<Rigidbody>().velocity;
            Assert.True(v.x == 0 && v.z == 0 && v.y < 0);
            Run(Wait(hit + 2.7f - Time.time));
            Assert.True(powers.protection);
            Run("wait 0.4");
            Assert.False(powers.protection);
        }
    }
}
