using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Opens the start's own scenes with saved prefs in a file of the test's, and reads what they hold.</summary>
static class Play
{
    public static void Open(string scene, bool keepPrefs = false)
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "zombie-shooter-test-prefs.txt");
        if (!keepPrefs)
            File.Delete(PlayerPrefs.path);
        Program.Open();
        SceneManager.LoadScene(scene);
        Engine.EndOfFrame();
    }

    public static void Wait(float seconds) => Program.Run("wait " + seconds.ToString(CultureInfo.InvariantCulture));

    public static T Get<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();

    public static GameObject[] Zombies() => Engine.Live().Where(go => go.tag == "Enemy").ToArray();

    /// <summary>Lays three bullets on the zombie, apart from each other, so that all three reach it in the next step.</summary>
    public static void Volley(GameObject bullet, GameObject zombie)
    {
        foreach (Vector3 side in new[] { new Vector3(-0.45f, 0, 0), new Vector3(0.45f, 0, 0), new Vector3(0, 0.45f, 0) })
            Object.Instantiate(bullet, zombie.transform.position + side, Quaternion.identity);
        Engine.EndOfFrame();
        Wait(0.1f);
    }

    public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;
}
