// Stand-in for Android's API (Mono.Android): the java.lang types the app uses, with reflection over the
// stand-in's own classes by their Java names.
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
    public interface ICharSequence : IJavaObject
    {
    }

    public class Object : IJavaObject, IDisposable
    {
        /// <summary>
        /// Android's Dispose releases the object's handle to its Java peer; this stub's Dispose
        /// does nothing.
        /// </summary>
        public void Dispose()
        {
        }

        public static implicit operator Object(string value) => new String(value);

        public static implicit operator Object(double value) => new Double(value);

        public static explicit operator double(Object value) => ((Double)value).Value;

        public static explicit operator string(Object value) => value?.ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string _value;

        public String(string value)
        {
            _value = value;
        }

        public override string ToString() => _value;
    }

    public sealed class Double : Object
    {
        internal readonly double Value;

        public Double(double value)
        {
            Value = value;
        }

        public override string ToString() => Value.ToString();
    }

    public class ClassNotFoundException : Exception
    {
        public ClassNotFoundException(string className) : base(className)
        {
        }
    }

    public sealed class Class : Object
    {
        internal readonly Type Type;

        Class(Type type)
        {
            Type = type;
        }

        /// <summary>
        /// The Java name: the one a [Register] gives, else the namespace in lower case and the type's name.
        /// </summary>
        public string Name => Type.GetCustomAttribute<RegisterAttribute>()?.Name.Replace('/', '.') ?? Type.Namespace.ToLowerInvariant() + "." + Type.Name;

        public static Class FromType(Type type) => new Class(type);

        /// <summary>
        /// Android's ForName loads a Java class by its name; this stub searches only this
        /// assembly's types whose [Register] name matches, after turning dots into slashes, and
        /// throws ClassNotFoundException for any other name.
        /// </summary>
        public static Class ForName(string className)
        {
            var type = typeof(Class).Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == className.Replace('.', '/'));
            return type != null ? new Class(type) : throw new ClassNotFoundException(className);
        }

        public Reflect.Constructor GetConstructor(params Class[] parameterTypes) =>
            new Reflect.Constructor(Type.GetConstructor(parameterTypes.Select(p => p.NetType).ToArray()) ?? throw new MissingMethodException(Name, "<init>"));

        public Reflect.Method GetMethod(string name, params Class[] parameterTypes) =>
            new Reflect.Method(Type.GetMethods().FirstOrDefault(m => m.GetCustomAttribute<RegisterAttribute>()?.Name == name &&
                m.GetParameters().Select(p => p.ParameterType).SequenceEqual(parameterTypes.Select(p => p.NetType))) ?? throw new MissingMethodException(Name, name));

        Type NetType => Type == typeof(String) ? typeof(string) : Type;
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Constructor : Object
    {
        readonly ConstructorInfo _constructor;

        internal Constructor(ConstructorInfo constructor)
        {
            _constructor = constructor;
        }

        public Object NewInstance(params Object[] initargs) => (Object)_constructor.Invoke(Method.ToNet(initargs));
    }

    public sealed class Method : Object
    {
        readonly MethodInfo _method;

        internal Method(MethodInfo method)
        {
            _method = method;
        }

        public Object Invoke(Object obj, params Object[] args)
        {
            var result = _method.Invoke(obj, ToNet(args));
            return result is double d ? d : (Object)result;
        }

        internal static object[] ToNet(Object[] args) => args.Select(a => a is String ? a.ToString() : (object)a).ToArray();
    }
}

namespace Java.Security
{
    // The app names this namespace in a using and takes nothing from it.
    internal class Unused
    {
    }
}
