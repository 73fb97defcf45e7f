// Stand-in for UnityEngine.SceneManagement.Scene: a loaded scene's name and handle.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int handle)
        {
            this.name = name;
            this.handle = handle;
        }

        public string name { get; }

        public int handle { get; }

        public bool IsValid() => handle != 0;

        /// <summary>
        /// For a scene that is not loaded this gives whatever roots still match its handle, where
        /// Unity throws an ArgumentException.
        /// </summary>
        public GameObject[] GetRootGameObjects() => SceneManager.GetRoots(this);

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object other) => other is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }
}
