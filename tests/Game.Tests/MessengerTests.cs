/*
 * Tests a string-keyed event hub: listeners taking zero to three arguments receive broadcasts,
 * events with no listener pass without error, and loading a scene drops earlier registrations.
 */
using UnityEngine;
using Xunit;

public class MessengerTests
{
    [Fact]
    public void DeliversZeroToThreeArgumentsAndIgnoresUnheardEvents()
    {
        using Play play = new Play("Main Menu");
        string heard = "";
        Messenger.AddListener("t0", () => heard += "0");
        Messenger.AddListener<int>("t1", a => heard += a);
        Messenger.AddListener<int, string>("t2", (a, b) => heard += a + b);
        Messenger.AddListener<int, string, bool>("t3", (a, b, c) => heard += a + b + c);
        Messenger.AddListener("t0", () => heard += "!");
        Messenger.Broadcast("t0");
        Messenger.Broadcast("t1", 1);
        Messenger.Broadcast("t2", 2, "b");
        Messenger.Broadcast("t3", 3, "c", true);
        Messenger.Broadcast("nobody listens");
        Messenger.Broadcast("nobody listens either", 5, 6);
        // Both "t0" listeners run in the order they were added, giving "0!"; the bool appends as
        // "True".
        Assert.Equal("0!12b3cTrue", heard);
    }

    [Fact]
    public void ForgetsListenersWhenASceneLoads()
    {
        using Play play = new Play("Main Menu");
        int heard = 0;
        Messenger.AddListener("On Options Opened Void", () => heard++);
        // Reloading the scene clears the listener, so opening Options leaves the count at zero.
        play.Host.Start("Main Menu");
        play.Do("press Options");
        Assert.Equal(0, heard);
        Assert.Contains("Options Title", play.Do());
    }
}
