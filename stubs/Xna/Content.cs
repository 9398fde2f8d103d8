// Stands in for the XNA Framework 3.1: content loading.
// A content file (<RootDirectory>/<name>.xnb beside the program) is written by stubs/ContentPipeline in the
// stand-in's own plain layout: int32 reader count, the reader names, then the root object. An object is an
// int32 reader index (0 for null) followed by what that reader reads. Readers are named by the full name of a
// ContentTypeReader of the program's (the project's own readers read its types), or by one of the
// stand-in's own: String, List, Vector3, Matrix, Curve, Model, Texture2D, SpriteFont, Effect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ContentSerializerIgnoreAttribute : Attribute { }

    public abstract class ContentTypeReader
    {
        internal abstract object Read(ContentReader input, Type type);
    }

    public abstract class ContentTypeReader<T> : ContentTypeReader
    {
        protected abstract T Read(ContentReader input, T existingInstance);

        internal override object Read(ContentReader input, Type type)
        {
            return Read(input, default(T));
        }
    }

    internal sealed class StandInReader : ContentTypeReader
    {
        private readonly Func<ContentReader, Type, object> read;

        internal StandInReader(Func<ContentReader, Type, object> read)
        {
            this.read = read;
        }

        internal override object Read(ContentReader input, Type type)
        {
            return read(input, type);
        }
    }

    public sealed class ContentReader : BinaryReader
    {
        /// <summary>
        /// Textures, fonts and effects are built without a graphics device or any pixel, glyph or
        /// shader data, whereas XNA creates each on the device from the file's data.
        /// </summary>
        private static readonly Dictionary<string, Func<ContentReader, Type, object>> standInReaders = new Dictionary<string, Func<ContentReader, Type, object>>
        {
            { "String", (input, type) => input.ReadString() },
            { "List", (input, type) => input.ReadList(type) },
            { "Vector3", (input, type) => input.ReadVector3() },
            { "Matrix", (input, type) => input.ReadMatrix() },
            { "Curve", (input, type) => input.ReadCurve() },
            { "Model", (input, type) => input.ReadModel() },
            { "Texture2D", (input, type) => new Texture2D(input.ReadInt32(), input.ReadInt32()) },
            { "SpriteFont", (input, type) => new SpriteFont(input.ReadInt32(), input.ReadInt32()) },
            { "Effect", (input, type) => new Effect() },
        };

        private readonly ContentTypeReader[] readers;

        internal ContentReader(Stream stream)
            : base(stream)
        {
            readers = new ContentTypeReader[ReadInt32()];
            for (int i = 0; i < readers.Length; i++)
                readers[i] = FindReader(ReadString());
        }

        private static ContentTypeReader FindReader(string name)
        {
            Func<ContentReader, Type, object> read;
            if (standInReaders.TryGetValue(name, out read))
                return new StandInReader(read);
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            if (type == null)
                throw new InvalidDataException("No content reader named " + name);
            return (ContentTypeReader)Activator.CreateInstance(type);
        }

        public T ReadObject<T>()
        {
            return (T)ReadObject(typeof(T));
        }

        private object ReadObject(Type type)
        {
            int index = ReadInt32();
            return index == 0 ? null : readers[index - 1].Read(this, type);
        }

        public Vector2 ReadVector2()
        {
            return new Vector2(ReadSingle(), ReadSingle());
        }

        public Vector3 ReadVector3()
        {
            return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        }

        public Vector4 ReadVector4()
        {
            return new Vector4(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        }

        private Matrix ReadMatrix()
        {
            return new Matrix(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(),
                              ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(),
                              ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(),
                              ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        }

        private IList ReadList(Type type)
        {
            IList list = (IList)Activator.CreateInstance(type);
            Type elementType = type.GetGenericArguments()[0];
            int count = ReadInt32();
            for (int i = 0; i < count; i++)
                list.Add(ReadObject(elementType));
            return list;
        }

        private Curve ReadCurve()
        {
            Curve curve = new Curve();
            curve.PreLoop = (CurveLoopType)ReadInt32();
            curve.PostLoop = (CurveLoopType)ReadInt32();
            int count = ReadInt32();
            for (int i = 0; i < count; i++)
                curve.Keys.Add(new CurveKey(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(), (CurveContinuity)ReadInt32()));
            return curve;
        }

        private Model ReadModel()
        {
            ModelBone[] bones = new ModelBone[ReadInt32()];
            for (int i = 0; i < bones.Length; i++)
            {
                // Bone names are read and dropped; ModelBone here keeps no Name, unlike XNA's.
                ReadString();
                int parent = ReadInt32();
                bones[i] = new ModelBone { Parent = parent < 0 ? null : bones[parent], Transform = ReadMatrix() };
            }
            ModelMesh[] meshes = new ModelMesh[ReadInt32()];
            for (int i = 0; i < meshes.Length; i++)
            {
                // The mesh name and the int32 after it are read and dropped; ModelMesh here keeps
                // only its bounds and effects.
                ReadString();
                ReadInt32();
                BoundingSphere sphere = new BoundingSphere(ReadVector3(), ReadSingle());
                Effect[] effects = new Effect[ReadInt32()];
                for (int j = 0; j < effects.Length; j++)
                    effects[j] = ReadBoolean() ? new BasicEffect() : new Effect();
                meshes[i] = new ModelMesh(sphere, effects);
            }
            return new Model(bones, meshes, ReadObject(typeof(object)));
        }
    }

    public class ContentManager
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        /// <summary>
        /// The service provider is stored but never used, whereas XNA's ContentManager gets the
        /// graphics device from it to load graphics assets.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            ServiceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public IServiceProvider ServiceProvider { get; private set; }
        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            object asset;
            if (!loaded.TryGetValue(name, out asset))
            {
                string path = Path.Combine(AppContext.BaseDirectory, RootDirectory.Replace('\\', '/'), name + ".xnb");
                // A missing file throws FileNotFoundException from File.OpenRead, where XNA throws
                // ContentLoadException.
                using (ContentReader input = new ContentReader(File.OpenRead(path)))
                    asset = input.ReadObject<T>();
                loaded[name] = asset;
            }
            return (T)asset;
        }

        /// <summary>
        /// Only forgets the cache; XNA's Unload also disposes each loaded asset that is
        /// IDisposable.
        /// </summary>
        public void Unload()
        {
            loaded.Clear();
        }
    }
}
