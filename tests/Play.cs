using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the start's scene through the start's own typed commands, as players at the gamepads do.
/// </summary>
public static class Play
{
    public static Host Game(string commands)
    {
        var host = new Host();
        host.Run(commands);
        return host;
    }

    // Opens selection, joins a gamepad for each character given, picks them, readies up and starts the match.
    public static Host Match(params int[] characters)
    {
        Host host = Game("0 A 1\nwait 0.1");
        foreach (int character in characters)
        {
            host.Run("join");
        }
        host.Run("wait 0.1");
        for (int pad = 0; pad < characters.Length; pad++)
        {
            for (int step = (characters[pad] - pad + 4) % 4; step > 0; step--)
            {
                host.Run(pad + " Select 1");
            }
            host.Run(pad + " A 1");
        }
        host.Run("wait 5.1\n0 A 1\nwait 1");
        return host;
    }

    public static T[] All<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>();
    }

    public static GameObject[] Named(string name)
    {
        return All<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();
    }

    // The fighter of gamepad n.
    public static HealthController Fighter(int pad)
    {
        return All<HealthController>().First(h => h.GetComponent<UnityEngine.InputSystem.PlayerInput>().user.index == pad);
    }
}
