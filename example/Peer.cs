// The start: plays the engine's part for one host or client peer, building its scene and running its frames.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using TMPro;
using Unity.Netcode;
using UnityEngine;

public class Peer
{
    readonly NetworkManager network = new NetworkManager();
    public readonly GameObject OrdersText = new GameObject("OrdersText");
    public readonly GameObject Asteroid = new GameObject("Asteroid");
    public readonly DriveThruManager Manager;

    public Peer(bool isHost)
    {
        // Set first so the behaviours added below register with this peer's manager; the host must
        // be built before the client, since StartClient joins the list of the last host started.
        NetworkManager.Singleton = network;
        if (isHost)
            network.StartHost();
        else
            network.StartClient();
        OrdersText.AddComponent<TMP_Text>();
        Asteroid.AddComponent<RotatingAsteroid>();
        Manager = new GameObject("DriveThruManager").AddComponent<DriveThruManager>();
        // Sets the [SerializeField] fields, as the engine's scene loader would.
        foreach (var value in new[] { OrdersText, new GameObject("SpaceCarWithCustomerPrefab"), Node("EntranceNode", 0), Node("MiddleNode", 20), Node("ExitNode", 40) })
            Field(value.name).SetValue(Manager, value);
        Send("Start");
    }

    public GameObject Car => (GameObject)Field("CurrentCustomer").GetValue(Manager);
    /// <summary>
    /// For a unit quaternion W is cos(θ/2), so this is θ in degrees with the axis ignored: a 20°
    /// turn gives W = cos 10°, which turns back into 20.
    /// </summary>
    public float AsteroidAngle => 2 * MathF.Acos(Asteroid.transform.rotation.W) * 180 / MathF.PI;

    public static FieldInfo Field(string name) => typeof(DriveThruManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);

    static GameObject Node(string name, float x)
    {
        var node = new GameObject(name);
        node.transform.position = new Vector3(x, 0, 0);
        return node;
    }

    void Send(string methodName)
    {
        OrdersText.SendMessage(methodName);
        Asteroid.SendMessage(methodName);
        Manager.gameObject.SendMessage(methodName);
    }

    public void Frame(bool pressG)
    {
        // Both peers share the static Singleton and Input, so each frame resets them before its
        // Update, and G counts only in the frame it is passed.
        NetworkManager.Singleton = network;
        Time.deltaTime = 1f / 60;
        Input.keysDown.Clear();
        if (pressG)
            Input.keysDown.Add(KeyCode.G);
        Send("Update");
    }

    public static void Main()
    {
        var host = new Peer(true);
        var client = new Peer(false);
        var lines = new ConcurrentQueue<string>();
        // A background thread keeps the blocking ReadLine off the frame loop and does not keep the
        // process alive.
        new Thread(() => { for (string line; (line = Console.ReadLine()) != null;) lines.Enqueue(line.Trim()); }) { IsBackground = true }.Start();
        for (int frame = 1; ; frame++)
        {
            // At most one line is used per frame; with none queued, key is null and neither peer
            // presses G.
            lines.TryDequeue(out string key);
            host.Frame(key == "h");
            client.Frame(key == "c");
            if (frame % 60 == 0)
                Console.WriteLine($"host car at x {host.Car.transform.position.x:0.0}, client car at x {client.Car.transform.position.x:0.0}, asteroid turned {host.AsteroidAngle:0}°");
            Thread.Sleep(1000 / 60);
        }
    }
}
