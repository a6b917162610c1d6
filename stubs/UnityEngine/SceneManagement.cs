// Stand-in for the Unity engine, written from the project's own calls, not from Unity's source.
using System;

namespace UnityEngine
{
    /// <summary>A loaded scene's record; objects point at it through their root.</summary>
    internal class SceneData
    {
        public readonly string name;
        public bool isLoaded;

        public SceneData(string name)
        {
            this.name = name;
        }
    }

    /// <summary>A scene request that finishes at the start of a later frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name
        {
            get { return data?.name; }
        }

        public bool isLoaded
        {
            get { return data != null && data.isLoaded; }
        }

        public bool IsValid()
        {
            return data != null;
        }
    }

    /// <summary>
    /// Loads and unloads scenes at the start of the next frame; what a scene holds is the code
    /// the host registered for its name.
    /// </summary>
    public static class SceneManager
    {
        public static int sceneCount
        {
            get { return Engine.scenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.activeScene);
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(Engine.scenes[index]);
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(Engine.scenes.Find(s => s.name == name));
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                throw new ArgumentException("SceneManager.SetActiveScene failed; invalid scene");
            Engine.activeScene = scene.data;
            return true;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.pendingSceneOps.Add(() =>
            {
                Engine.LoadSceneNow(sceneName, mode);
                operation.isDone = true;
            });
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.pendingSceneOps.Add(() =>
            {
                SceneData scene = Engine.scenes.Find(s => s.name == sceneName);
                if (scene != null)
                    Engine.UnloadSceneNow(scene);
                operation.isDone = true;
            });
            return operation;
        }
    }
}
