// Scenery the scene builders add, one call a scene: the small behaviours no game script creates,
// each on a plain object (menu sparkles, a tilt-driven character in a pen in practice, the stages'
// billboard, low-poly houses, camel and a nest sending the runner's snakes, campfire with smoke,
// trampolines). Art is a blank placeholder.
using System.Linq;
using CyleRel;
using UnityEngine;
using UnityStandardAssets.Effects;
using static Play.Build;

namespace Play
{
    public static class Scenery
    {
        /// <summary>Sparkles that go out one by one; enabling the group again lights them all.</summary>
        public static void Menu()
        {
            GameObject sparkles = Obj("sparkles", null, new Vector3(0, 3, 0));
            for (int i = 1; i <= 3; i++)
                Obj<DestroySelf>("sparkle" + i, sparkles.transform, new Vector3(i - 2, 0, 0)).timeout = 0.5f * i;
            sparkles.AddComponent<ActiveSelf>();
        }

        /// <summary>A character walked by tilt through CharacterMovement (UserInput), in a low pen beside the practice court, away from its zone.</summary>
        public static void Practice()
        {
            // The practice opponent's character, with all a ball's hit needs (Shoot, Powers, Body), walked by tilt instead of its AI.
            GameObject go = Object.Instantiate(Prefabs.Character(Shoot.CharacterType.Boy, Role.PracticeAgent), new Vector3(-9, 0, 2), Quaternion.identity);
            go.name = "tiltCharacter";
            go.GetComponent<AIPracticeAgent>().enabled = false;
            go.GetComponent<Shoot>().isAgent = false;
            go.AddComponent<UserInput>();
            // Fences 0.4 high: a thrown ball (flying at y 0.65, radius 0.15) clears them.
            Walls(Obj("tiltPen", null, new Vector3(-9, 0.2f, 2)), (new Vector3(-4.5f, 0, 0), new Vector3(1, 0.4f, 10)), (new Vector3(4.5f, 0, 0), new Vector3(1, 0.4f, 10)),
                (new Vector3(0, 0, -4.5f), new Vector3(10, 0.4f, 1)), (new Vector3(0, 0, 4.5f), new Vector3(10, 0.4f, 1)));
        }

        /// <summary>Each arena stage's own scenery, around the stage's player spot p.</summary>
        public static void Stage(int stage, Vector3 p)
        {
            switch (stage)
            {
                case 0:
                    SpriteRenderer board = Obj<SpriteRenderer>("billboard", null, p + new Vector3(-7, 1.5f, 8));
                    board.transform.rotation = Quaternion.Euler(0, 90, 0);
                    board.gameObject.AddComponent<BillBoard>();
                    break;
                case 1:
                    GameObject houses = Obj("lopoHouses", null, p + new Vector3(9, 0, 6));
                    houses.AddComponent<MeshFilter>();
                    houses.AddComponent<MeshRenderer>().sharedMaterial = Material("lopoHouses");
                    houses.AddComponent<LopoColorer>().color = new Color(0.8f, 0.6f, 0.4f);
                    for (int i = 0; i < 3; i++)
                    {
                        GameObject house = Obj("lopoHouse" + (i + 1), houses.transform, new Vector3(0, 0, 3 * i));
                        house.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(1, 2, 1) } };
                        house.AddComponent<MeshRenderer>();
                    }
                    houses.AddComponent<LopoMeshCombiner>();
                    break;
                case 2:
                    Camel camel = Obj<Camel>("camel", null, p + new Vector3(-8, 0, 0));
                    camel.points = new[] { new Vector3(-8, 0, 0), new Vector3(-8, 0, 10), new Vector3(-12, 0, 5) }
                        .Select((v, i) => Obj("camelPoint" + (i + 1), null, p + v).transform).ToArray();
                    Obj<SnakesCreator>("snakeNest", null, p + new Vector3(7, 0, 12)).snakePrefab = RunnerScene.Piece("snake");
                    break;
                case 3:
                    ParticleSystemMultiplier fire = Obj<ParticleSystemMultiplier>("campfire", null, p + new Vector3(7, 0, 2));
                    fire.multiplier = 2;
                    fire.gameObject.AddComponent<ExtinguishableParticleSystem>();
                    Obj<ParticleSystem>("flames", fire.transform);
                    Obj<ParticleSystem>("embers", fire.transform);
                    Obj<Light>("fireLight", fire.transform, Vector3.up).gameObject.AddComponent<FireLight>();
                    SmokeParticles smoke = Obj<SmokeParticles>("smoke", null, p + new Vector3(7, 2, 2));
                    smoke.gameObject.AddComponent<AudioSource>();
                    smoke.extinguishSounds = new[] { new AudioClip { name = "extinguish1" }, new AudioClip { name = "extinguish2" } };
                    break;
                case 4:
                    foreach (float x in new[] { -6.5f, 6.5f })
                    {
                        GameObject trampoline = Obj("trampoline", null, p + new Vector3(x, 0, 5));
                        Rigidbody spring = trampoline.AddComponent<Rigidbody>();
                        spring.useGravity = false;
                        spring.constraints = RigidbodyConstraints.FreezeRotation;
                        trampoline.AddComponent<BoxCollider>();
                        trampoline.AddComponent<MeshRenderer>();
                        trampoline.AddComponent<Berp>();
                    }
                    break;
            }
        }
    }
}
