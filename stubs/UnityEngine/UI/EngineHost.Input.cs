// Part of the engine stand-in: the host's input calls (queued; each frame applies one event).
namespace UnityEngine
{
    public static partial class EngineHost
    {
        const int DragSteps = 5;

        static Vector2 ScreenPoint(GameObject target) => target.transform.position;

        /// <summary>A pointer press and release on the object, delivered to its handlers (and its parents') whatever lies on top.</summary>
        public static void Click(GameObject target) => Input.Enqueue(Input.Kind.Click, ScreenPoint(target), target);

        /// <summary>Press on the object (delivered to it), move to the point in a few frames, release there.</summary>
        public static void Drag(GameObject target, Vector2 screenPoint)
        {
            Vector2 from = ScreenPoint(target);
            Input.Enqueue(Input.Kind.Down, from, target);
            Steps(from, screenPoint);
        }

        public static void MouseDown(Vector2 screenPoint) => Input.Enqueue(Input.Kind.Down, screenPoint);
        public static void MouseMove(Vector2 screenPoint) => Input.Enqueue(Input.Kind.Move, screenPoint);
        public static void MouseUp(Vector2 screenPoint) => Input.Enqueue(Input.Kind.Up, screenPoint);

        public static void Tap(Vector2 screenPoint)
        {
            MouseDown(screenPoint);
            MouseUp(screenPoint);
        }

        public static void Swipe(Vector2 from, Vector2 to)
        {
            MouseDown(from);
            Steps(from, to);
        }

        /// <summary>Input.GetKeyDown(KeyCode.Escape) is true for one frame (Android's back key).</summary>
        public static void PressBack() => Input.Enqueue(Input.Kind.Back, Vector2.zero);

        /// <summary>A first move just past the drag threshold (so a drag starts almost where the finger did), then even steps.</summary>
        static void Steps(Vector2 from, Vector2 to)
        {
            float length = (to - from).magnitude;
            if (length > 10f) MouseMove(Vector2.Lerp(from, to, 10f / length));
            for (int i = 1; i < DragSteps; i++) MouseMove(Vector2.Lerp(from, to, i / (float)DragSteps));
            MouseUp(to);
        }
    }
}
