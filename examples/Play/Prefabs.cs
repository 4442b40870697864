// The prefabs the scripts instantiate, built once as assets, with the names and hierarchy paths
// the scripts look up. Art is a blank placeholder.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.Effects;
using static Play.Build;

namespace Play
{
    /// <summary>
    /// Chooses which components MakeCharacter adds. Player gets the touch, joystick and
    /// third-person controls. Both agent roles get CharacterMovement and a NavMeshAgent. Only
    /// ArenaAgent also gets AIMovement, AIAgent, the cursor, MummyEyes and SpaceManVisor.
    /// </summary>
    public enum Role { Player, ArenaAgent, PracticeAgent }

    public static class Prefabs
    {
        /// <summary>
        /// This is the path from a character's root to the point where a held ball sits. Its
        /// parent, hand_R, is what Powers.hand and Body.hand receive.
        /// </summary>
        public const string HandPath = "metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/agentBallPos";
        /// <summary>
        /// Holds every prefab this class builds, under keys such as "Player/Boy", "power/Ice" or
        /// "effect/explosion", so each one is built only once per run.
        /// </summary>
        static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

        /// <summary>
        /// On a miss, build runs inside an EngineHost.Assets() scope, and its result is cached
        /// before that scope closes. If build throws, nothing is stored and the next call tries
        /// again.
        /// </summary>
        static GameObject Asset(string key, System.Func<GameObject> build)
        {
            if (!made.TryGetValue(key, out GameObject go))
                using (EngineHost.Assets()) made[key] = go = build();
            return go;
        }

        /// <summary>The agent prefab names the explosion's stun looks for ("Agent(Clone)", ...).</summary>
        public static string AgentName(Shoot.CharacterType type)
        {
            // Boy gives "Agent", Spaceman gives "SpaceManAgent", and any other type appends
            // "Agent" to its name, so Ninja gives "NinjaAgent".
            return type == Shoot.CharacterType.Boy ? "Agent" : type == Shoot.CharacterType.Spaceman ? "SpaceManAgent" : type + "Agent";
        }

        public static GameObject Character(Shoot.CharacterType type, Role role)
        {
            // The key pairs role and type, so "PracticeAgent/Boy" and "ArenaAgent/Boy" are
            // separate prefabs.
            return Asset(role + "/" + type, () => MakeCharacter(type, role));
        }

        static GameObject MakeCharacter(Shoot.CharacterType type, Role role)
        {
            // Players are named type plus "Player", for example "NinjaPlayer". Agents take their
            // name from AgentName.
            GameObject go = Obj(role == Role.Player ? type + "Player" : AgentName(type));
            go.layer = 8; // the characters' layer, which the scripts also give each agent they place
            Rigidbody body = go.AddComponent<Rigidbody>();
            // Freezing rotation keeps the capsule upright when collisions push the body.
            body.constraints = RigidbodyConstraints.FreezeRotation;
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            // A capsule 1.6 high with its centre at 0.8 runs from y 0 to y 1.6, so the character
            // stands on its origin.
            capsule.radius = 0.3f; capsule.height = 1.6f; capsule.center = new Vector3(0, 0.8f, 0);
            // Each event names the method it calls and the time at which it fires. For example,
            // ThrowTheBall, 1 long, calls makeShoot at 0.4, setThrowing at 0.8 and shootTheBall at
            // 0.9.
            go.AddComponent<Animator>().clips = new List<AnimationClip>
            {
                Clip("Crouch", "Crouch", 1f, (0.5f, "putOnHand"), (0.9f, "setCrouching")),
                Clip("ThrowTheBall", "ThrowTheBall", 1f, (0.4f, "makeShoot"), (0.8f, "setThrowing"), (0.9f, "shootTheBall")),
                Clip("GetKatana", "GetKatana", 0.5f, (0.25f, "getKatana")),
                Clip("PutKatana", "!GetKatana", 0.5f, (0.25f, "getKatana")),
            };
            Path(go, HandPath);
            Path(go, "metarig/hips/spine/chest").transform.localPosition = new Vector3(0, 1.2f, 0);
            // This offsets hand_R from its forearm by 0.3 to the side, 0.2 down and 0.35 forward.
            Path(go, HandPath).transform.parent.localPosition = new Vector3(0.3f, -0.2f, 0.35f);
            GameObject hips = Path(go, "metarig/hips");
            // This kinematic body and the disabled box on the hips are the only ragdoll parts;
            // Body receives them as its rigidbodies and colliders arrays.
            Rigidbody limb = hips.AddComponent<Rigidbody>();
            limb.isKinematic = true;
            BoxCollider limbCollider = hips.AddComponent<BoxCollider>();
            limbCollider.enabled = false;

            Shoot shoot = go.AddComponent<Shoot>();
            shoot.characterType = type;
            // Both agent roles count as agents here and in Body.agente.
            shoot.isAgent = role != Role.Player;
            // Players start with 3 lives and agents with 2.
            shoot.lifes = role == Role.Player ? 3 : 2;
            shoot.shaddow = Obj("shadow", go.transform);
            shoot.shaddow.AddComponent<SpriteRenderer>();
            shoot.lanzar = Sound("throwSound", go.transform);
            shoot.pickpower = Sound("pickPowerSound", go.transform);
            // AuxTarget comes from the cache, so Shoot, TouchLogic and AIMovement on every
            // character share one object.
            shoot.auxTgt = AuxTarget;

            Powers powers = go.AddComponent<Powers>();
            powers.cube = Obj("cube", go.transform);
            // The cube's material follows the type, for example "NinjaMaterial".
            powers.cube.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Material(type + "Material");
            powers.loq = Obj<ParticleSystem>("iceParticles", go.transform);
            powers.hitParticle = Obj<ParticleSystem>("hitParticles", go.transform);
            powers.slashKatana = Obj<ParticleSystem>("slash", go.transform);
            powers.heartbeat = Sound("heartbeat", go.transform);
            powers.hand = Path(go, "metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R").transform;
            powers.chest = Path(go, "metarig/hips/spine/chest").transform;
            powers.explosionPrefab = Effect("explosion");
            powers.handPrefab = Effect("hand");
            powers.huracanPrefab = Effect("huracan");
            powers.stunStarPrefab = Effect("StunStars");
            powers.forceSpherePrefab = ForceSphere;
            powers.elfEffectPrefab = Effect("elfEffect");
            powers.alienEffectPrefab = Effect("AlienPower");
            // dodgehubMaterial is a non-public instance field, so it is set through reflection. It
            // gets the same material the ball prefab renders with.
            SetPrivate(powers, "dodgehubMaterial", BallMaterial);
            // Only Ninja characters get a katana under the chest and a disabled blade collider
            // that carries NinjaCollider. The collider sits 1 up and 0.5 forward and is handed to
            // Powers as triggerNinja.
            if (type == Shoot.CharacterType.Ninja)
            {
                powers.katana = Obj("katana", powers.chest).transform;
                BoxCollider blade = Obj<BoxCollider>("katanaCollider", go.transform, new Vector3(0, 1, 0.5f));
                blade.enabled = false;
                blade.gameObject.AddComponent<NinjaCollider>();
                powers.triggerNinja = blade;
            }

            Body ragdoll = go.AddComponent<Body>();
            ragdoll.agente = role != Role.Player;
            ragdoll.rigidbodies = new[] { limb };
            ragdoll.colliders = new Collider[] { limbCollider };
            ragdoll.hand = powers.hand.gameObject;
            ragdoll.loseSound = Sound("loseSound", go.transform);

            // The player branch returns here, so players never receive CharacterMovement, a
            // NavMeshAgent or any AI script.
            if (role == Role.Player)
            {
                go.AddComponent<ThirdPersonCharacter>();
                TouchLogic touch = go.AddComponent<TouchLogic>();
                touch.auxTgt = AuxTarget;
                touch.crhoshairPrefab = Crosshair;
                go.AddComponent<JoystickPlayerController>();
                go.AddComponent<ThirdPersonUserControl>();
                powers.itsPractice = true; // the practice counts its throws; the arena and runner clear it
                return go;
            }
            go.AddComponent<CharacterMovement>();
            // The NavMeshAgent sits on a child object; AIAgent finds it with
            // GetComponentInChildren.
            Obj<NavMeshAgent>("navAgent", go.transform);
            // A practice agent stops with AIPracticeAgent, without the arena agent's planning,
            // cursor or cosmetic parts.
            if (role == Role.PracticeAgent)
            {
                go.AddComponent<AIPracticeAgent>();
                return go;
            }
            // Only arena agents reach this point. Every one of them gets MummyEyes and
            // SpaceManVisor, whatever its type.
            go.AddComponent<InitializationScript>();
            go.AddComponent<AIMovement>().auxTgt = AuxTarget;
            go.AddComponent<AIAgent>();
            Cursor cursor = Obj<Cursor>("cursor", go.transform, new Vector3(0, 2, 0));
            cursor.cursor1 = Obj<MeshRenderer>("cursor1", cursor.transform);
            cursor.cursor2 = Obj<MeshRenderer>("cursor2", cursor.transform);
            go.AddComponent<MummyEyes>().eyes = Obj("eyes", go.transform);
            go.GetComponent<MummyEyes>().eyes.AddComponent<SkinnedMeshRenderer>();
            SpaceManVisor visor = go.AddComponent<SpaceManVisor>();
            visor.visor = Obj("visor", go.transform);
            visor.visor.AddComponent<SkinnedMeshRenderer>();
            // The visor colour is opaque orange: red 255, green 80, alpha 255.
            visor.color = new Color32(255, 80, 0, 255);
            return go;
        }

        /// <summary>Gives a camera script each agent prefab it has a field for (boyAgentPrefab ... spaceManAgentPrefab).</summary>
        public static void Agents(MonoBehaviour view)
        {
            // Builds each field name from the type: Spaceman gives "spaceManAgentPrefab", Ninja
            // gives "ninjaAgentPrefab". The null-conditional call skips any type for which the
            // script has no such public field.
            foreach (Shoot.CharacterType type in System.Enum.GetValues(typeof(Shoot.CharacterType)))
            {
                string field = (type == Shoot.CharacterType.Spaceman ? "spaceMan" : type.ToString().ToLower()) + "AgentPrefab";
                view.GetType().GetField(field)?.SetValue(view, Character(type, Role.ArenaAgent));
            }
        }

        /// <summary>An animation clip of the characters' controller (the editor's asset), with its events.</summary>
        static AnimationClip Clip(string name, string startedBy, float length, params (float time, string method)[] events)
        {
            // Each (time, method) pair becomes one AnimationEvent; a clip given no pairs gets an
            // empty events array.
            return new AnimationClip
            {
                name = name, startedBy = startedBy, length = length,
                events = events.Select(e => new AnimationEvent { time = e.time, functionName = e.method }).ToArray()
            };
        }

        static void SetPrivate(object target, string field, object value)
        {
            // If no instance field has this name, GetField returns null and the SetValue call
            // throws.
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// This is initialised once, with the class. The ball prefab and every character's Powers
        /// share it.
        /// </summary>
        public static readonly Material BallMaterial = Material("dodgehub");

        public static List<GameObject> Players()
        {
            var list = new List<GameObject>();
            // Builds one player prefab for each character type, in the enum's order.
            foreach (Shoot.CharacterType t in System.Enum.GetValues(typeof(Shoot.CharacterType))) list.Add(Character(t, Role.Player));
            return list;
        }

        public static GameObject AuxTarget { get { return Asset("auxTgt", () => Obj("auxTgt")); } }

        public static GameObject Crosshair { get { return Asset("crosshair", () => Obj<croshair>("crosshair").gameObject); } }

        /// <summary>
        /// One score-text template serves the ball, the force sphere, the powers and the runner's
        /// life piece.
        /// </summary>
        public static GameObject ScoreText
        {
            get
            {
                return Asset("scoreText", () =>
                {
                    GameObject go = Obj("scoreText");
                    go.AddComponent<TextMesh>();
                    go.AddComponent<ScoreText>().star = Obj<SpriteRenderer>("star", go.transform);
                    return go;
                });
            }
        }

        public static GameObject Ball
        {
            get
            {
                return Asset("ball", () =>
                {
                    GameObject go = Obj("ball");
                    go.AddComponent<SphereCollider>().radius = 0.15f;
                    go.AddComponent<Rigidbody>();
                    go.AddComponent<MeshRenderer>().sharedMaterial = BallMaterial;
                    go.AddComponent<TrailRenderer>().enabled = false;
                    // The ball's trail and this child particle system both start switched off.
                    Obj<ParticleSystem>("Particle System (3)", go.transform).enableEmission = false;
                    BallScript ball = go.AddComponent<BallScript>();
                    ball.force = 600;
                    ball.hit = Sound("hit", go.transform);
                    ball.hitFire = Sound("hitFire", go.transform);
                    ball.hitIce = Sound("hitIce", go.transform);
                    ball.hitPoison = Sound("hitPoison", go.transform);
                    ball.hit2 = Sound("hit2", go.transform);
                    // Reading ScoreText inside this builder makes a nested Asset call, which
                    // caches "scoreText" under its own key.
                    ball.ScoreTextTemplate = ScoreText;
                    return go;
                });
            }
        }

        public static GameObject Power(BasePowerScript.PowerType type)
        {
            return Asset("power/" + type, () =>
            {
                // The name is the lowercased type plus "Power", so Ice gives "icePower". Every
                // power is tagged "Power".
                GameObject go = Obj(type.ToString().ToLower() + "Power");
                go.tag = "Power";
                go.AddComponent<SphereCollider>().radius = 0.3f;
                BasePowerScript power = go.AddComponent<BasePowerScript>();
                power.type = type;
                power.hpTextPrefab = ScoreText;
                return go;
            });
        }

        /// <summary>The power effects, named as Powers finds them ("StunStars(Clone)", ...).</summary>
        public static GameObject Effect(string name)
        {
            return Asset("effect/" + name, () =>
            {
                GameObject go = Obj(name);
                // explosion gets three effect scripts and a "fire" child; huracan and elfEffect
                // get their own scripts. Every other name, such as "hand", "StunStars" or
                // "AlienPower", gets only a MeshRenderer.
                if (name == "explosion")
                {
                    go.AddComponent<ParticleSystemMultiplier>();
                    go.AddComponent<ExplosionPhysicsForce>();
                    go.AddComponent<ExplosionScript>();
                    Obj<ParticleSystem>("fire", go.transform);
                }
                else if (name == "huracan") go.AddComponent<huracan>();
                else if (name == "elfEffect") { go.AddComponent<ParticleSystem>(); go.AddComponent<InvokeDestroy>(); }
                else go.AddComponent<MeshRenderer>();
                return go;
            });
        }

        public static GameObject ForceSphere
        {
            get
            {
                return Asset("forceSphere", () =>
                {
                    GameObject go = Obj("forceSphere");
                    // The sphere has no gravity, and its colour is red with alpha 120, so it is
                    // partly see-through.
                    go.AddComponent<Rigidbody>().useGravity = false;
                    go.AddComponent<SphereCollider>().radius = 0.8f;
                    go.AddComponent<Animator>();
                    Obj<MeshRenderer>("sphere", go.transform);
                    ForceSphere sphere = go.AddComponent<ForceSphere>();
                    sphere.hit = Sound("hit", go.transform);
                    sphere.hitDdead = Sound("hitDead", go.transform);
                    sphere.color = new Color32(255, 0, 0, 120);
                    sphere.ScoreTextTemplate = ScoreText;
                    return go;
                });
            }
        }
    }
}
