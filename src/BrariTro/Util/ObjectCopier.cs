/*
 * Deep-copies objects by binary-serializing them into a memory stream and then deserializing them
 * back. Both Clone overloads reject types that are not marked serializable, and they pass a null
 * source through as null or default before calling DeepCopy. Vector3 values anywhere in the object
 * graph are written and rebuilt through Vector3Surrogate, one component at a time.
 */
using System;

using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Xna.Framework;


namespace BrariTro.Util
{
    public static class ObjectCopier
    {
        public static T Clone<T>(T source)
        {
            // This overload checks the static type T before the null test, so a null source still
            // throws when T is not serializable.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            return (T)DeepCopy(source);
        }

        static object DeepCopy(object source)
        {

            IFormatter formatter = new BinaryFormatter();
            // MonoGame's Vector3 is not marked serializable, so it is copied through a surrogate.
            SurrogateSelector selector = new SurrogateSelector();
            selector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), new Vector3Surrogate());
            formatter.SurrogateSelector = selector;
            using (Stream stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                // Rewinds the stream to the start so Deserialize reads what was just written.
                stream.Seek(0, SeekOrigin.Begin);
                return formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Makes a deep copy of an object
        /// </summary>
        /// <param name="source">The object being copied</param>
        /// <returns>The new object</returns>
        public static object Clone(object source)
        {
            if (source == null)
            {
                return null;
            }
            // This overload tests null first and then checks the runtime type, so a serializable
            // object passed in as object is accepted.
            if (!source.GetType().IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }
            return DeepCopy(source);
        }
    }

    class Vector3Surrogate : ISerializationSurrogate
    {
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            Vector3 v = (Vector3)obj;
            // These keys must match the ones read back in SetObjectData.
            info.AddValue("X", v.X);
            info.AddValue("Y", v.Y);
            info.AddValue("Z", v.Z);
        }

        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            // Returns a new Vector3 built from the three stored components, and the formatter uses
            // this returned value.
            return new Vector3(info.GetSingle("X"), info.GetSingle("Y"), info.GetSingle("Z"));
        }
    }
}
