// Stand-in for the Unity player loop: the one class that host/ and tests/ call to start scenes, run
// frames, press keys and quit. Unity itself does not run on these machines.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MEC;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        internal static string sceneName;
        internal static bool loading;
        internal static int frameCount;
        internal static int endedFrame;

        /// <summary>
        /// Destroys the previous scene's objects (but those kept by DontDestroyOnLoad), builds the
        /// named scene with build, wakes its objects in the order they were made, then raises
        /// sceneLoaded.
        /// </summary>
        public static void LoadScene(string name, Action build)
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent == null && o.sceneName != null && o.sceneName != DontDestroyOnLoadScene).ToArray())
            {
                root.DestroyNow();
            }
            sceneName = name;
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject root in objects.Where(o => o.transform.parent == null && o.sceneName == name).ToArray())
            {
                if (root.activeSelf)
                {
                    root.Wake();
                }
            }
            SceneManager.sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }

        /// <summary>
        /// An object outside every scene, that gets no messages: Instantiate makes live copies of it.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { sceneName = null };
        }

        /// <summary>
        /// The key counts as down in the next frame.
        /// </summary>
        public static void Press(KeyCode key)
        {
            keysPressed.Add(key);
        }

        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            Time.time += deltaTime;
            Time.realtime += deltaTime;
            keysDown.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();

            MonoBehaviour[] behaviours = objects.Where(o => o.Live && o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.isEnabled && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.isEnabled && behaviour.started)
                {
                    behaviour.Send("Update");
                }
            }
            RunCoroutines(false);
            Timing.Update();
            Tween.UpdateAll(deltaTime);

            endedFrame = frameCount;
            RunCoroutines(true);
            foreach (GameObject gameObject in toDestroy.ToArray())
            {
                gameObject.DestroyNow();
            }
            toDestroy.Clear();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && coroutine.Ready(endOfFrame))
                {
                    coroutine.Step();
                }
            }
        }

        /// <summary>
        /// OnApplicationQuit to every object, PlayerPrefs saved, then everything is unloaded.
        /// </summary>
        public static void Quit()
        {
            foreach (GameObject gameObject in objects.Where(o => o.Live).ToArray())
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (behaviour.awoken)
                    {
                        behaviour.Send("OnApplicationQuit");
                    }
                }
            }
            PlayerPrefs.Save();
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToArray())
            {
                root.DestroyNow();
            }
            coroutines.Clear();
            toDestroy.Clear();
            Timing.Clear();
            Tween.KillAll();
            sceneName = null;
        }
    }
}
