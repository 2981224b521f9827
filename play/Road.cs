using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The cars and the road that the ride scenes share, and the taxi prefabs every scene's SpawnTaxi holds.</summary>
public static class Road
{
    /// <summary>Where a waiting passenger stands: at the kerb, just above the taxi in lane 4.</summary>
    public const float Kerb = 0.1f;

    /// <summary>The y of a lane: 1 is the farthest from the kerb, 4 the lane by it.</summary>
    public static float Lane(int step)
    {
        return -2.46f + (step - 2.5f) * 1.37f;
    }

    /// <summary>One taxi prefab per TaxiBrands value, in enum order.</summary>
    public static List<GameObject> TaxiPrefabs()
    {
        List<GameObject> taxis = new List<GameObject>();
        foreach (TaxiBrands brand in Enum.GetValues(typeof(TaxiBrands)))
        {
            bool first = brand == default(TaxiBrands);
            GameObject taxi = Car(EngineHost.Prefab("Taxi"), VehicleTypes.Taxi, brand.ToString(), first ? 80f : 100f);
            Taxicab cab = taxi.AddComponent<Taxicab>();
            cab.TaxiBrand = brand;
            cab.CabinCapacity = first ? 2 : 4;
            taxis.Add(taxi);
        }
        return taxis;
    }

    /// <summary>The scene's SpawnTaxi, with the taxi prefabs and their symbols; in a ride it spawns the current taxi.</summary>
    public static SpawnTaxi Spawner(bool inGame, GameObject cameraObj)
    {
        SpawnTaxi spawn = new GameObject("SpawnTaxi").AddComponent<SpawnTaxi>();
        spawn.AllTaxiPrefabs = TaxiPrefabs();
        foreach (TaxiBrands brand in Enum.GetValues(typeof(TaxiBrands)))
        {
            spawn.AllCarSymbols.Add(new CarSymbolItem
            {
                intactSprite = Kit.Picture(brand + "Intact"),
                crashedSprite = Kit.Picture(brand + "Crashed"),
                brokenSprite = Kit.Picture(brand + "Broken"),
            });
        }
        spawn._isInGameScene = inGame;
        spawn._cameraObj = cameraObj;
        return spawn;
    }

    /// <summary>
    /// The road of a ride, from the taxi at x 0 on, in the order a player meets it: passengers at the
    /// kerb, slow cars, obstacles and pickups, the regions with a police car at the first, a traffic
    /// light, and an emergency car coming from behind in the far lane.
    /// </summary>
    public static void Ride()
    {
        Transform road = Scenery();
        PoliceGenerator police = road.gameObject.GetComponentsInChildren<PoliceGenerator>(true)[0];
        GameObject dest = Destination();
        Passenger(road, "Passenger1", 30f, Kerb, ViatorNames.Man, ViatorStates.NeedTaxi, 100f, dest).FairCoef = 1.5f;
        Passenger(road, "Passenger2", 70f, Kerb, ViatorNames.Woman, ViatorStates.NeedTaxi, 80f, dest);
        Passenger(road, "Passenger3", 110f, Kerb, ViatorNames.Man, ViatorStates.NeedTaxi, 60f, dest);
        Passenger(road, "Pedestrian", 160f, Kerb, ViatorNames.Woman, ViatorStates.Idle, 0f, dest);
        Car(road, "PublicCar1", 130f, 3, VehicleTypes.Public, 30f).AddComponent<PublicCar>();
        Hazard(road, "Bump", 200f, 4, ObstacleTypes.Bump);
        Hazard(road, "Puddle", 145f, 4, ObstacleTypes.Puddle);
        Hazard(road, "Cone", 230f, 3, ObstacleTypes.Cone);
        Transform pickups = Kit.Make("Pickups", road, typeof(AudioSource)).transform;
        pickups.GetComponent<AudioSource>().clip = Kit.Clip("Coin", 0.5f);
        for (int i = 0; i < 4; i++)
        {
            Thing<Pickup>(pickups, i < 3 ? "Coin" + i : "Heart", 250f + i * 3f, Lane(4), p =>
            {
                p.PickupType = i < 3 ? PickupTypes.Coin : PickupTypes.Heart;
                p.Amount = i < 3 ? 10 : 0;
                p.gameObject.AddComponent<MeshRenderer>();
            });
        }
        Zone(road, "NoHonking", 280f, 30f, RegionTypes.NoHonking, 20, police);
        Zone(road, "SectionNoStop", 330f, 30f, RegionTypes.NoStopping, 30, police);
        Light(road, 400f, new[] { 6f, 2f, 6f }, 0, police);
        Line(road, "Crosswalk", 430f, LineationTypes.Passer);
        // Changes lane away from the police car, then meets the stop line on red.
        Car(road, "PublicCar2", 260f, 3, VehicleTypes.Public, 30f).AddComponent<PublicCar>();
        // The regions ask the generator for police only when they start after 200 of travel, which
        // these, standing from the start, never do: a police car stands on the road itself, where the
        // generator would put one for the no-honking region (its middle, on the generator's lane).
        Police(Car(road, "PoliceCar", 295f, 3, VehicleTypes.Police, 100f));
        Car(road, "EmergencyCar", -60f, 1, VehicleTypes.Public, 60f).AddComponent<EmergencyCar>();
    }

    /// <summary>The tutorial's road: one passenger who rides to just before a light that stays red.</summary>
    public static Viator Tutorial()
    {
        Transform road = Scenery();
        Light(road, 140f, new[] { 1f, 1f, 1000f }, 1, null);
        // Stands at the side of lane 3, where the tutorial's taxi stops for it.
        return Passenger(road, "TutorialPassenger", 23f, Lane(3) + 0.3f, ViatorNames.Woman, ViatorStates.NeedTaxi, 65f, Destination());
    }

    /// <summary>The level theme with one environment per Environments value, each with its decor generator, and the police generator.</summary>
    static Transform Scenery()
    {
        Transform road = new GameObject("Road").transform;
        LevelTheme theme = Kit.Make("LevelTheme", road).AddComponent<LevelTheme>();
        foreach (Environments environment in Enum.GetValues(typeof(Environments)))
        {
            GameObject env = Kit.Make(environment.ToString(), theme.transform);
            theme.EnvironmentObjs.Add(env);
            DecorGenerator decor = Kit.Make("Decor", env.transform).AddComponent<DecorGenerator>();
            decor.transform.position = new Vector3(0f, 1.5f, 0f);
            for (int i = 0; i < 3; i++)
            {
                decor.DecorsObjs.Add(Kit.Make(environment + "Decor" + i, decor.transform));
            }
        }
        GameObject police = Kit.Make("PoliceGenerator", theme.transform);
        police.transform.position = new Vector3(0f, Lane(3), 0f);
        police.AddComponent<PoliceGenerator>().PolicePrefab = Police(Car(EngineHost.Prefab("PoliceCar"), VehicleTypes.Police, "Police", 100f));
        return road;
    }

    /// <summary>
    /// A vehicle on layer "Vehicle": a model with its animator and the intact, crashed and broken
    /// objects, a collider for each, and its sounds under "SoundsObj". Cars on the road run from
    /// the start; a taxi starts with its engine off.
    /// </summary>
    static GameObject Car(GameObject car, VehicleTypes type, string name, float percent)
    {
        car.layer = LayerMask.NameToLayer("Vehicle");
        car.AddComponent<SortedObject>();
        Transform sounds = Kit.Make("SoundsObj", car.transform).transform;
        foreach (string sound in new[] { "EngineStarting", "EngineStartOn", "EngineConkOut", "DoorClose", "Accident" })
        {
            Sound(sounds, sound);
        }
        Vehicle vehicle = car.AddComponent<Vehicle>();
        vehicle.VehicleType = type;
        vehicle.VehcileName = name;
        vehicle.DiagInitialValuesPercent = new TechDiagInitialValues(percent);
        vehicle.InitEngineState = type == VehicleTypes.Taxi ? VehicleEngineStates.Off : VehicleEngineStates.On;
        vehicle.EngineSound = Sound(sounds, "Engine");
        // The taxi's horn is the profile's, sounded by the sound manager.
        vehicle.HonkSound = type == VehicleTypes.Taxi ? null : Sound(sounds, "Honk");
        vehicle.BrakeSound = Sound(sounds, "Brake");
        vehicle.ModelAnimator = Kit.Make("Model", car.transform, typeof(Animator)).GetComponent<Animator>();
        vehicle.ModelAnimator.AddBehaviour(new VehicleAnimsStateMachin());
        vehicle.HealthConditionObjs = new GameObject[3];
        vehicle.HealthConditionColls = new Collider2D[3];
        for (HealthConditions health = HealthConditions.Intact; health <= HealthConditions.Broken; health++)
        {
            vehicle.HealthConditionObjs[(int)health] = Kit.Make(health.ToString(), vehicle.ModelAnimator.transform);
            BoxCollider2D box = car.AddComponent<BoxCollider2D>();
            box.size = new Vector2(2.4f, 0.6f);
            vehicle.HealthConditionColls[(int)health] = box;
        }
        vehicle.BrakeLinePrefab = EngineHost.Prefab("BrakeLine");
        vehicle.BrakeLinePrefab.transform.position = new Vector3(-1.2f, -0.3f, 0f);
        Kit.Make("Line", vehicle.BrakeLinePrefab.transform, typeof(MeshRenderer));
        return car;
    }

    static GameObject Car(Transform road, string name, float x, int lane, VehicleTypes type, float percent)
    {
        GameObject car = Car(Kit.Make(name, road), type, name, percent);
        car.transform.position = new Vector3(x, Lane(lane), 0f);
        return car;
    }

    static GameObject Police(GameObject car)
    {
        PoliceCar police = car.AddComponent<PoliceCar>();
        police.InitState = PoliceCarStates.Standby;
        police.AlarmSound = Sound(car.transform.Find("SoundsObj"), "Alarm");
        return car;
    }

    static AudioSource Sound(Transform parent, string name)
    {
        AudioSource source = Kit.Make(name, parent, typeof(AudioSource)).GetComponent<AudioSource>();
        source.clip = Kit.Clip(name);
        return source;
    }

    static Viator Passenger(Transform road, string name, float x, float y, ViatorNames who, ViatorStates state, float travel, GameObject destination)
    {
        return Kit.Add<Viator>(Thing<Viator>(road, name, x, y, v =>
        {
            v.gameObject.AddComponent<SortedObject>();
            v.ViatorName = who;
            v.InitState = state;
            v.NeedTravelMin = v.NeedTravelMax = travel;
            v.DestinationPrefab = destination;
        }, 0.5f, 0.5f).gameObject);
    }

    /// <summary>The drop-off marker a passenger leaves ahead: wide enough to hold the taxi within the red limit, high enough for any lane.</summary>
    static GameObject Destination()
    {
        GameObject dest = EngineHost.Prefab("Destination");
        dest.AddComponent<SortedObject>();
        dest.AddComponent<BoxCollider2D>().size = new Vector2(10f, 12f);
        Transform arrows = Kit.Make("Arrows", dest.transform).transform;
        dest.AddComponent<ViatorDestination>().GetoffArrowObjs = new[] { Kit.Make("Green", arrows), Kit.Make("Yellow", arrows), Kit.Make("Red", arrows) };
        return dest;
    }

    /// <summary>A light that bars its stop line on red, with the red-light region just past the line.</summary>
    static void Light(Transform road, float x, float[] intervals, int start, PoliceGenerator police)
    {
        // The stretch before the light, out of which waiting passengers and drop-offs are moved.
        Thing<TrafficLights>(road, "SectionTrafficLighs", x - 10f, Lane(2) + 0.685f, lights =>
        {
            foreach (string light in new[] { "Green", "Yellow", "Red" })
            {
                lights.LightObjs.Add(Kit.Make(light, lights.transform));
            }
            lights.Intervals = new List<float>(intervals);
            lights.StartLightIndex = start;
            lights.LineationObj = Line(lights.transform, "StopLine", x, LineationTypes.Barrier);
            lights.TrafficLightRegionObj = Zone(lights.transform, "RedLight", x + 2f, 1f, RegionTypes.RedLight, 50, police);
            lights.TrafficLightRegionObj.AddComponent<MeshRenderer>();
        }, 20f, 5.4f);
    }

    static GameObject Line(Transform road, string name, float x, LineationTypes type)
    {
        return Thing<Lineation>(road, name, x, Lane(2) + 0.685f, l => l.LineationType = type, 0.5f, 5.4f).gameObject;
    }

    static GameObject Zone(Transform road, string name, float x, float width, RegionTypes type, int penalty, PoliceGenerator police)
    {
        return Thing<Region>(road, name, x + width / 2f, Lane(2) + 0.685f, r =>
        {
            r.RegionType = type;
            r.Penalty = penalty;
            r.PoliceGen = police;
        }, width, 5.4f).gameObject;
    }

    static void Hazard(Transform road, string name, float x, int lane, ObstacleTypes type)
    {
        Kit.Add<Obstacle>(Thing<Obstacle>(road, name, x, Lane(lane), o => o.ObstacleType = type).gameObject);
    }

    /// <summary>An object of the road with its collider and T, its fields set.</summary>
    static T Thing<T>(Transform parent, string name, float x, float y, Action<T> set, float width = 0.8f, float height = 0.6f) where T : Component
    {
        GameObject obj = Kit.Make(name, parent);
        obj.transform.position = new Vector3(x, y, 0f);
        obj.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        T part = obj.AddComponent<T>();
        set(part);
        return part;
    }
}
