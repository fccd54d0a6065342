/*
 * Steps a host and a client Peer side by side and checks, partly through DriveThruManager's
 * private fields, that the client mirrors the host's order and car, that the client's G at the
 * window ends the order and brings a fresh car, that G pressed before arrival is ignored, and that
 * the asteroid turns 20° a second.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using TMPro;
using Xunit;

public class DriveThruTests
{
    readonly Peer host = new Peer(true), client = new Peer(false);

    void Frames(int max, Func<bool> until = null)
    {
        for (int i = 0; i < max && until?.Invoke() != true; i++)
        {
            host.Frame(false);
            client.Frame(false);
        }
    }

    static string Text(Peer peer) => peer.OrdersText.GetComponent<TMP_Text>().text;

    string[] Lines(string field) => (string[])Peer.Field(field).GetValue(host.Manager);

    /// <summary>
    /// For example, lines Hi. and Yo give (Hi\.|Yo).
    /// </summary>
    string AnyOf(string field) => "(" + string.Join("|", Lines(field).Select(Regex.Escape)) + ")";

    bool AtWindow() => Math.Abs(host.Car.transform.position.x - 20) <= 3;

    [Fact]
    public void HostQueueIsMirroredOnClient()
    {
        Frames(2000, () => Text(host) != null);
        Assert.True(AtWindow());
        // A starter, then one order, followed by at most three more, each after " And a ".
        Assert.Matches($"^{AnyOf("ConversationStarters")}{AnyOf("PotentialOrders")}( And a {AnyOf("PotentialOrders")}){{0,3}}$", Text(host));
        Assert.Equal(Text(host), Text(client));
        Assert.Equal(host.Car.transform.position.x, client.Car.transform.position.x);
        var (hostCar, clientCar) = (host.Car, client.Car);
        Frames(600);
        Assert.Same(hostCar, host.Car);
        Assert.True(AtWindow());

        host.Frame(false);
        client.Frame(true);
        Assert.Contains(Text(host), Lines("OnRecievedSay"));
        Assert.Equal(Text(host), Text(client));

        Frames(2000, () => host.Car != hostCar);
        // Uses the implicit bool of the stub Object, so these check that the old cars were
        // destroyed.
        Assert.False(hostCar);
        Assert.False(clientCar);
        Assert.True(client.Car);
        Assert.Equal(0, host.Car.transform.position.x);
        Assert.NotSame(clientCar, client.Car);
    }

    [Fact]
    public void GPressedBeforeTheWindowIsCleared()
    {
        Frames(10);
        host.Frame(true);
        client.Frame(false);
        Frames(2000, AtWindow);
        var car = host.Car;
        Frames(600);
        Assert.Same(car, host.Car);
        Assert.True(AtWindow());
    }

    [Fact]
    public void AsteroidTurnsTwentyDegreesASecondAboutUp()
    {
        Frames(60);
        var expected = Quaternion.CreateFromAxisAngle(Vector3.UnitY, 20 * MathF.PI / 180);
        // Sixty 1/60 s frames should give 20°; a dot product near 1 means nearly the same
        // rotation.
        Assert.True(Quaternion.Dot(expected, host.Asteroid.transform.rotation) > 0.99999f);
    }
}
