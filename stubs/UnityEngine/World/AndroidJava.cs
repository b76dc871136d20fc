// Part of the engine stand-in: AndroidJavaObject/AndroidJavaClass, whose calls go to the handler the host registered for the Java class.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public void CallStatic(string methodName, params object[] args) => EngineHost.CallJava(m_ClassName, methodName, args);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
