/*
 * Checks the game scripts against the stub engine; every test starts from a fresh BiggerScale
 * scene with Random seeded to 5, so random draws repeat. Put copies the first object with a given
 * name, and for each name used here that is the inactive template built before any copy. Walker
 * and AssertFollows use Put to place ants and pheromones at an ant's own sensors. Tests then run
 * Engine.Run for set spans, pressing keys or calling scripts between runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Program;

// One class: the tests share the engine, so they run one at a time.
public class GameTests
{
    static readonly Vector3 nest = new Vector3(-10.5f, 6, 0);

    public GameTests()
    {
        Register();
        Random.InitState(5);
        Engine.Load("BiggerScale");
    }

    static GameObject Put(string prefab, Vector3 at) => GameObject.Instantiate(Engine.objects.Find(o => o.name == prefab), at, Quaternion.identity);

    // Sets off straight ahead (+x) after a food pheromone at its centre sensor.
    static Behaviour Walker(float x, float y = 0)
    {
        // Instantiate points the copy's sensor fields at its own children, so centerDirection is
        // this ant's own sensor, 0.7 units ahead.
        Behaviour ant = Put("Ant", nest + new Vector3(x, y, 0)).GetComponent<Behaviour>();
        ant.wanderStrength = 0;
        Put("FoodPheromone", ant.centerDirection.transform.position);
        return ant;
    }

    static void AssertFollows(Behaviour ant, string kind, string other)
    {
        Put(kind, ant.leftDirection.transform.position);
        Put(other, ant.rightDirection.transform.position);
        Put(other, ant.rightDirection.transform.position);
        // The expected result is the unit vector toward the left sensor, (0.71, 0.71) for an
        // unturned ant, even though two of the other kind lie on the right.
        Assert.Equal((Vector2)(ant.leftDirection.transform.position - ant.transform.position).normalized, ant.FindDesiredDirection());
    }

    [Fact]
    public void AntAwayFromTheOriginTakesFoodAheadAndLeavesFoodBehind()
    {
        // This ant has no collider, so Physics2D.Step sends it no OnTriggerEnter2D.
        Ant ant = new GameObject("Ant.cs").AddComponent<Ant>();
        ant.head = ant.transform;
        ant.transform.position = new Vector3(20, 20, 0);
        ant.foodLayer = 1 << LayerMask.NameToLayer("Food");
        Engine.Run(3);
        Assert.True(Vector2.Distance(new Vector2(20, 20), ant.transform.position) < 6);
        ant.wanderStrength = 0;
        // With wandering off, food one unit ahead and food one unit behind along transform.right
        // tell taking apart from passing by.
        GameObject ahead = Put("Food", ant.transform.position + ant.transform.right), behind = Put("Food", ant.transform.position - ant.transform.right);
        Engine.Run(2);
        Assert.Equal(ant.head, ahead.transform.parent);
        Assert.Equal(LayerMask.NameToLayer("TakenFood"), ahead.layer);
        Assert.Equal(LayerMask.NameToLayer("Food"), behind.layer);
    }

    [Fact]
    public void AntCarriesFoodHomeLayingThePheromoneOfWhatItDoes()
    {
        Find<AntSpawner>().amount = 0;
        Behaviour ant = Walker(2);
        Engine.Run(1.1f);
        // Count skips the inactive template, so all five were laid during this 1.1 s.
        Assert.Equal(5, Count("NestPheromone"));
        GameObject food = Put("Food", ant.centerDirection.transform.position);
        Engine.Run(1);
        Assert.Equal(ant.head, food.transform.parent);
        Assert.Equal(LayerMask.NameToLayer("TakenFood"), food.layer);
        Assert.True(ant.head.right.x < 0);
        Assert.Equal(1 + 5, Count("FoodPheromone"));
        Engine.Run(2);
        Assert.DoesNotContain(food, Engine.objects);
        Assert.Equal("1", Find<AntSpawner>().foodCountText.text);
    }

    [Fact]
    public void AntFollowsThePheromonesOfWhatItDoesElseWanders()
    {
        Behaviour searching = Put("Ant", nest + new Vector3(2, -5, 0)).GetComponent<Behaviour>(), carrying = Walker(2, 3);
        Assert.NotEqual(searching.FindDesiredDirection(), searching.FindDesiredDirection());
        Put("Food", carrying.centerDirection.transform.position);
        Engine.Run(0.05f);
        AssertFollows(searching, "FoodPheromone", "NestPheromone");
        AssertFollows(carrying, "NestPheromone", "FoodPheromone");
    }

    [Fact]
    public void AntTurnsAroundBeforeAWall()
    {
        Find<GameManager>().gameObject.SetActive(false);
        // Each frame adds 1/60 s, so a fixed step comes every second frame.
        Time.fixedDeltaTime = 1 / 30f;
        // The walker starts at (-6.5, 6), 4 units short of the wall at (-2.5, 6) straight ahead.
        Behaviour ant = Walker(4);
        Engine.Run(1.5f);
        Assert.True(ant.head.right.x < 0);
    }

    [Fact]
    public void NestSendsAntsAfterTwoSecondsAndCountsOnlyFood()
    {
        Engine.Run(1.9f);
        Assert.Equal(0, Count("Ant"));
        Engine.Run(0.2f);
        // These ants carry a Rigidbody2D and overlap the nest (0.15 + 0.5 > 0.5), yet the counter
        // below must read 1.
        Assert.Equal(10, Engine.objects.Count(o => o.name == "Ant" && o.activeSelf && Vector2.Distance(o.transform.position, nest) < 0.5f));
        // Step reports an overlap only where a collider has a Rigidbody2D on itself or on a
        // parent, and neither the food nor the nest has one.
        Put("Food", nest).AddComponent<Rigidbody2D>();
        Engine.Run(0.1f);
        Assert.Equal("1", Find<AntSpawner>().foodCountText.text);
    }

    [Fact]
    public void PheromoneEvaporatesInGameTime()
    {
        GameObject pheromone = Put("NestPheromone", nest);
        pheromone.GetComponent<Pheromone>().timeToEvaporate = 1;
        // Each press lasts one frame, and the paused 2 s between the two presses must not count
        // toward the 1 s to evaporate.
        Engine.keys.Add(KeyCode.Space);
        Engine.Run(2);
        Engine.keys.Add(KeyCode.Space);
        Engine.Run(0.9f);
        Assert.Contains(pheromone, Engine.objects);
        Engine.Run(0.2f);
        Assert.DoesNotContain(pheromone, Engine.objects);
    }

    [Fact]
    public void CameraStartsOverTheFieldAndFollowsItsTarget()
    {
        CamFollow cam = Find<CamFollow>();
        Engine.Run(2 / 60f);
        Assert.Equal(new Vector3(-10.5f, 6, -10), cam.transform.position);
        cam.ant = Find<AntSpawner>().transform;
        cam.offset = new Vector3(1, 2, -10);
        Engine.Run(1 / 60f);
        // One step of 0.1 from (-10.5, 6) toward (-10.5 + 1, 6 + 2) gives (-10.4, 6.2).
        Assert.True(Vector2.Distance(new Vector2(-10.4f, 6.2f), cam.transform.position) < 0.001f);
    }

    [Fact]
    public void ManagerDropsFoodPausesChangesSpeedAndGoesToTheMenu()
    {
        GameManager manager = Find<GameManager>();
        // ScreenToWorldPoint adds (108 / 108, 54 / 108) = (1, 0.5) to the camera over the nest,
        // giving (-9.5, 6.5) but z = -10, while the check wants z = 0.
        Input.mousePosition = new Vector3(960 + 108, 540 + 54, 0);
        Engine.keys.Add(KeyCode.Mouse0);
        Engine.Run(0.1f);
        Vector3 dropped = Engine.objects.Last(o => o.name == "Food").transform.position;
        Assert.True(Vector2.Distance(new Vector2(-9.5f, 6.5f), dropped) < 0.001f && dropped.z == 0);
        Engine.keys.Add(KeyCode.Space);
        Engine.Run(0.1f);
        Assert.True(manager.pauseText.activeSelf && manager.resumeText.activeSelf && Time.timeScale == 0);
        Engine.keys.Add(KeyCode.Space);
        manager.SpeedUp();
        Engine.Run(0.1f);
        Assert.False(manager.pauseText.activeSelf || manager.resumeText.activeSelf);
        Assert.Equal(2, Time.timeScale);
        manager.SpeedDown();
        manager.SpeedDown();
        Engine.Run(0.1f);
        Assert.Equal(1, Time.timeScale);
        manager.MainMenu();
        Engine.Run(0.1f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MenuPlaysTheGameAndQuits()
    {
        Engine.Load("MainMenu");
        MenuManager menu = Find<MenuManager>();
        menu.Play();
        Engine.Run(0.1f);
        Assert.Equal(1, Count("Nest"));
        menu.Quit();
        // Quit has set the flag, so Run plays no frame and returns false.
        Assert.False(Engine.Run(1));
    }

    [Fact]
    public void PlayerMovesAlongTheAxesAtRunSpeed()
    {
        // No builder is registered under the empty name, so Load only clears the engine.
        Engine.Load("");
        var player = new GameObject("Player");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<PlayerMovement>();
        Engine.axes["Horizontal"] = 1;
        Engine.axes["Vertical"] = -1;
        Engine.Run(1);
        Assert.True(Vector2.Distance(new Vector2(5, -5), player.transform.position) < 0.2f);
    }

    [Fact]
    public void WallTurnsAroundOnlyTheAntsWithinItsRadius()
    {
        Behaviour near = Walker(2), untagged = Walker(2, 1), far = Walker(2, 3);
        untagged.gameObject.tag = "Untagged";
        Engine.Run(0.5f);
        // Find returns the first wall built, at (-18.5, -2), and the test moves its origin to the
        // untagged walker.
        Wall wall = Find<Wall>();
        wall.raycastOrigin = untagged.transform;
        wall.radius = 1.2f;
        wall.DetectColliders();
        Engine.Run(0.1f);
        // Near and far start 1 and 2 units from the untagged walker, so only near lies within 1.2;
        // the untagged walker is inside the radius but lacks the Ant tag.
        Assert.True(near.head.right.x < 0);
        Assert.True(untagged.head.right.x > 0 && far.head.right.x > 0);
    }
}
