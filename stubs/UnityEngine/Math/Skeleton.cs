// Part of the engine stand-in: the shared declarations of the value types (each is completed in its own file).
namespace UnityEngine
{
    public partial struct Vector2
    {
        public float x; public float y; public Vector2(float x, float y)
        {
            this.x = x; this.y = y;
        }
    }
    public partial struct Vector3
    {
        public float x; public float y; public float z; public Vector3(float x, float y, float z)
        {
            this.x = x; this.y = y; this.z = z;
        }
    }
    public partial struct Quaternion
    {
        public float x; public float y; public float z; public float w; public Quaternion(float x, float y, float z, float w)
        {
            this.x = x; this.y = y; this.z = z; this.w = w;
        }
    }
    public partial struct Color
    {
        public float r; public float g; public float b; public float a; public Color(float r, float g, float b, float a)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }
    }
}
