// Part of the engine stand-in: the shared declarations of the central types (each is completed in its own file).
namespace UnityEngine
{
    public partial class Object
    {
    }
    public partial class Component : Object
    {
    }
    public partial class Behaviour : Component
    {
    }
    public partial class MonoBehaviour : Behaviour
    {
    }
    public sealed partial class GameObject : Object
    {
    }
    public partial class Transform : Component
    {
    }
    public sealed partial class RectTransform : Transform
    {
    }
}
