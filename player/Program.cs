// The start: does the Unity player's part on the engine stand-in and no more. It points
// persistentDataPath and the content folder at folders of this machine, registers what the
// Initialize scene and the two prefabs that Initializer loads would hold, boots and steps frames.
// While the terms of service window is shown it asks on the console. It ends when the first scene
// move is done or the game quits.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Pelraro;
using Pelraro.Sound;
using UnityEngine;
using Whispered;

static class Program
{
    static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static int Main(string[] args)
    {
        Host.PersistentDataPath = args.Length > 0 ? Path.GetFullPath(args[0])
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Whispered");
        Host.ContentFolder = Path.Combine(AppContext.BaseDirectory, "data");

        GameObject acceptWindow = null;
        Host.RegisterScene("Initialize", () =>
        {
            acceptWindow = new GameObject("AcceptWindow");
            acceptWindow.SetActive(false);
            SetField(new GameObject("Initializer").AddComponent<Initializer>(), "AcceptWindow", acceptWindow);
        });
        Host.RegisterPrefab("Prefab/Loading", () =>
        {
            var loading = new GameObject();
            loading.AddComponent<LoadingWindowManager>();
            return loading;
        });
        Host.RegisterPrefab("Prefab/SoundManager", () =>
        {
            // A listener and one AudioSource each for BGM, SE and voice, set to SoundManager's fields.
            var sound = new GameObject("SoundManager", typeof(AudioListener), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
            var sources = sound.GetComponents<AudioSource>();
            var manager = sound.AddComponent<SoundManager>();
            SetField(manager, "BGMSource", sources[0]);
            SetField(manager, "SESource", sources[1]);
            SetField(manager, "VoiceSource", sources[2]);
            SetField(manager, "Lisner", sound.GetComponent<AudioListener>());
            return sound;
        });

        Console.WriteLine("persistentDataPath: " + Application.persistentDataPath);
        Host.Boot("Initialize");
        var initializer = UnityEngine.Object.FindObjectOfType<Initializer>();
        while (!Host.QuitRequested && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Initialize")
        {
            Host.Step();
            if (acceptWindow == null || !acceptWindow.activeSelf) continue;
            Console.Write("Terms of service: y = accept, n = decline, t = show the terms > ");
            switch (Console.ReadLine()?.Trim())
            {
                case "y": initializer.OnClickAccept(); break;
                case null:
                case "n": initializer.OnClickNoAccept(); break;
                case "t":
                    initializer.OnClickTermOfService();
                    Host.StepUntil(() => Host.OpenedUrls.Count > 0, 10);
                    Console.WriteLine("Opened: " + string.Join(", ", Host.OpenedUrls));
                    Host.OpenedUrls.Clear();
                    break;
            }
        }
        if (Host.QuitRequested)
        {
            Console.WriteLine("The game quit.");
            return 0;
        }

        Console.WriteLine("Active scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        var list = File.ReadAllText(Path.Combine(Host.ContentFolder, "MasterDataList")).Split(',');
        foreach (var file in list.Select(a => Path.Combine(Application.persistentDataPath, a)).Where(File.Exists))
            Console.WriteLine("Master data: " + file);
        foreach (var error in Host.Errors) Console.WriteLine("Error: " + error);
        return Host.Errors.Count == 0 ? 0 : 1;
    }
}
