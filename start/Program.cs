using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part. It assembles the scene, runs the frame loop and turns typed
/// commands into gamepad input.
/// </summary>
public class Host
{
    public readonly Scene scene = new Scene();

    public static void Main()
    {
        var host = new Host();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(host.Run(line));
        }
        if (Application.quitRequested)
        {
            Console.WriteLine("quit");
        }
    }

    // Runs commands, one a line, until they end or the game quits; returns what they print.
    public string Run(string commands)
    {
        var output = new StringBuilder();
        foreach (string line in commands.Split('\n'))
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (Application.quitRequested || words.Length == 0)
            {
                continue;
            }
            try
            {
                if (words[0] == "join")
                {
                    scene.joining.JoinPlayer();
                }
                else if (words[0] == "wait")
                {
                    for (int i = Mathf.RoundToInt(Number(words[1]) / Time.deltaTime); i > 0 && !Application.quitRequested; i--)
                    {
                        Engine.Frame();
                    }
                }
                else if (words[0] == "show")
                {
                    foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent is null))
                    {
                        Show(root, "", output);
                    }
                }
                else
                {
                    int pad = int.Parse(words[0]);
                    object value = words[1] == "Move" || words[1] == "Aim" ? new Vector2(Number(words[2]), Number(words[3])) : Number(words[2]);
                    foreach (PlayerInput input in UnityEngine.Object.FindObjectsOfType<PlayerInput>().Where(p => p.user.index == pad))
                    {
                        input.Send(words[1], value);
                    }
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                output.AppendLine("unknown command: " + line);
            }
        }
        return output.ToString();
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static void Show(Transform transform, string indent, StringBuilder output)
    {
        output.Append(indent).Append(transform.gameObject.name).Append(' ').Append(transform.position);
        foreach (Component component in transform.gameObject.GetComponents<Component>())
        {
            output.Append(component switch
            {
                Image image => $" [image {image.color} fill {image.fillAmount:0.##}{(image.sprite ? " " + image.sprite.name : "")}]",
                TextMeshProUGUI text => $" [text \"{text.text}\"]",
                SpriteRenderer sprite => $" [sprite {sprite.color}{(sprite.enabled ? "" : " hidden")}]",
                AudioSource audio => $" [sound {(audio.clip ? audio.clip.name : "none")} volume {audio.volume:0.##}{(audio.isPlaying ? " playing" : "")}]",
                Animator animator => " [animator" + string.Concat(animator.parameters.Select(p => $" {p.Key}={p.Value}")) + "]",
                _ => ""
            });
        }
        output.AppendLine();
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                Show(child, indent + "  ", output);
            }
        }
    }
}
