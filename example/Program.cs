/*
 * Registers the layer names and two scene builders with Engine, then loads the menu, presses Play,
 * runs the game in steps while printing what the scene holds, and presses Main Menu and Quit.
 * BiggerScale makes an inactive food and ant to be copied, wires the ant's sensors and private
 * fields, and lays out a nest, camera, manager, food and walls. Register must run first, because
 * Engine.Load finds builders by name and NameToLayer reads Engine.layers.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does the Unity player's part: builds the scenes the editor would hold, then plays as a person would.
public static class Program
{
    public static void Main()
    {
        Register();
        Engine.Load("MainMenu");
        Press("Play", Find<MenuManager>().Play);
        // The first run is 1 s and each later one 5 s, so time is the number of seconds run so
        // far: 1, 6, 11 and on to 61.
        for (int time = 1; time <= 61; time += 5)
        {
            if (time == 36)
            {
                // Run clears keys after each frame, so the click counts only in the first frame of
                // this run.
                Input.mousePosition = new Vector3(1400, 700, 0);
                Engine.keys.Add(KeyCode.Mouse0);
                Console.WriteLine("Click at (1400, 700)");
            }
            Engine.Run(time == 1 ? 1 : 5);
            Console.WriteLine($"{time} s: food at the nest {Find<AntSpawner>().foodCountText.text}, ants {Count("Ant")}, "
                + $"pheromones {Count("NestPheromone") + Count("FoodPheromone")}, food {Count("Food")}");
        }
        Press("Main Menu", Find<GameManager>().MainMenu);
        Press("Quit", Find<MenuManager>().Quit);
    }

    public static void Register()
    {
        // NameToLayer returns the index in this array, so Food is 1 and Wall is 5, which makes
        // Mask("Wall") 1 << 5 = 32.
        Engine.layers = new[] { "Default", "Food", "TakenFood", "NestPheromone", "FoodPheromone", "Wall" };
        Engine.scenes["MainMenu"] = () => Make("Menu").AddComponent<MenuManager>();
        Engine.scenes["BiggerScale"] = BiggerScale;
    }

    public static void BiggerScale()
    {
        GameObject food = Body("Food", 0, 0, 0.1f, "Food"), ant = Body("Ant", 0, 0, 0.15f);
        Behaviour behaviour = ant.AddComponent<Behaviour>();
        behaviour.maxSpeed = 2;
        behaviour.steerStrength = behaviour.wanderStrength = 0.2f;
        behaviour.rb2d = ant.AddComponent<Rigidbody2D>();
        behaviour.wallLayer = Mask("Wall");
        // The ant stands unturned at the origin, so these world spots become offsets: the centre
        // sensor 0.7 ahead, and the left and right ones 0.5 ahead and 0.5 to each side.
        behaviour.head = Make("Head", 0.2f, 0, ant).transform;
        behaviour.leftDirection = Make("Left", 0.5f, 0.5f, ant);
        behaviour.centerDirection = Make("Center", 0.7f, 0, ant);
        behaviour.rightDirection = Make("Right", 0.5f, -0.5f, ant);
        // As Unity's loader does, private [SerializeField] fields are set too.
        foreach (var (field, value) in new (string, object)[] { ("foodLayer", Mask("Food")), ("pheromoneLayer", Mask("NestPheromone")),
            ("foodPheromoneLayer", Mask("FoodPheromone")), ("viewRadius", 0.3f), ("foodViewRadius", 0.3f), ("viewAngle", 120f),
            ("NestPheromone", Pheromone("NestPheromone")), ("FoodPheromone", Pheromone("FoodPheromone")) })
        {
            // GetField gives null for a name that Behaviour lacks as a private instance field, so
            // a mistyped name throws here.
            typeof(Behaviour).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(behaviour, value);
        }
        // Both are kept inactive so that only their copies update, collide and are counted.
        food.SetActive(false);
        ant.SetActive(false);

        GameObject nest = Body("Nest", -10.5f, 6, 0.5f);
        AntSpawner spawner = nest.AddComponent<AntSpawner>();
        spawner.ant = ant;
        spawner.amount = 10;
        spawner.foodCountText = nest.AddComponent<Text>();
        GameObject camera = Make("MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CamFollow>().smoothing = 0.1f;
        GameManager manager = Make("GameManager").AddComponent<GameManager>();
        manager.food = food;
        manager.pauseText = Make("Pause");
        manager.resumeText = Make("Resume");
        for (int i = 0; i < 8; i++)
        {
            // The first four go at y = 8 from x = -13.5, the last four at y = 4 from x = -8 + 4 *
            // 0.3 = -6.8, all 0.3 apart.
            GameObject.Instantiate(food, new Vector3(i < 4 ? -13.5f + i * 0.3f : -8f + i * 0.3f, i < 4 ? 8 : 4, 0), Quaternion.identity);
            // Walls of radius 1 placed 2 apart touch, so these rows and columns close a ring
            // around the nest and the food.
            Wall(-18.5f + 2 * i, -2);
            Wall(-16.5f + 2 * i, 14);
            Wall(-18.5f, 2 * i);
            Wall(-2.5f, -2 + 2 * i);
        }
    }

    /// <summary>
    /// Searches inactive objects too; First throws if no object has the component.
    /// </summary>
    public static T Find<T>() => Engine.objects.Select(o => o.GetComponent<T>()).First(c => c != null);

    // A scene loads, or the loop ends, at the end of the frame.
    static void Press(string button, Action onClick)
    {
        onClick();
        Console.WriteLine(button + ": " + (Engine.Run(1 / 60f) ? "scene " + SceneManager.GetActiveScene().name : "the game has quit"));
    }

    public static int Count(string tag) => Engine.objects.Count(o => o.activeSelf && o.tag == tag);

    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        // Tags equal names, and Count and Camera.main's lookup of the MainCamera tag rely on that.
        var o = new GameObject(name) { tag = name };
        o.transform.position = new Vector3(x, y, 0);
        // The position is set before the parent, and the parent setter keeps the world position,
        // so x and y are world coordinates.
        o.transform.parent = parent?.transform;
        return o;
    }

    static GameObject Body(string name, float x, float y, float radius, string layer = "Default")
    {
        GameObject o = Make(name, x, y);
        o.AddComponent<CircleCollider2D>().radius = radius;
        o.layer = LayerMask.NameToLayer(layer);
        return o;
    }

    static GameObject Pheromone(string layer)
    {
        GameObject o = Body(layer, 0, 0, 0.05f, layer);
        o.AddComponent<Pheromone>().timeToEvaporate = 8;
        o.SetActive(false);
        return o;
    }

    static void Wall(float x, float y) => Body("Wall", x, y, 1, "Wall").AddComponent<Wall>();

    static LayerMask Mask(string layer) => 1 << LayerMask.NameToLayer(layer);
}
