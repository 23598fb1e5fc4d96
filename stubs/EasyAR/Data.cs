// Stand-in for easyar data objects (AR SDK: buffers, images, image targets): working replacement on image files; no native SDK.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace easyar
{
    /// <summary>Base of the SDK objects; Dispose releases what the object holds.</summary>
    public class RefBase : IDisposable
    {
        public virtual void Dispose() { }
    }

    /// <summary>A value that may be missing.</summary>
    public struct Optional<T>
    {
        private T value;

        internal Optional(T value)
        {
            this.value = value;
            OnSome = value != null;
        }

        /// <summary>True when a value is present.</summary>
        public bool OnSome { get; private set; }

        /// <summary>The value; reading it when missing throws.</summary>
        public T Value
        {
            get
            {
                if (!OnSome) throw new InvalidOperationException("Optional has no value");
                return value;
            }
            set
            {
                this.value = value;
                OnSome = value != null;
            }
        }

        internal static Optional<T> None => new Optional<T>();
    }

    /// <summary>A block of memory with a fixed address (pinned managed bytes) that callers fill through data().</summary>
    public class Buffer : RefBase
    {
        private readonly byte[] bytes;
        private GCHandle handle;

        private Buffer(int size)
        {
            bytes = new byte[size];
            handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        }

        /// <summary>Makes a zeroed buffer of size bytes.</summary>
        public static Buffer create(int size)
        {
            return new Buffer(size);
        }

        /// <summary>Address of the first byte (valid until Dispose).</summary>
        public IntPtr data()
        {
            if (!handle.IsAllocated) throw new ObjectDisposedException(nameof(Buffer));
            return handle.AddrOfPinnedObject();
        }

        /// <summary>The contents (a copy is not needed: the bytes stay readable after Dispose).</summary>
        internal byte[] Bytes => bytes;

        public override void Dispose()
        {
            if (handle.IsAllocated) handle.Free();
        }
    }

    /// <summary>A decoded image.</summary>
    public class Image : RefBase
    {
        private readonly int w;
        private readonly int h;

        internal Image(int width, int height)
        {
            w = width;
            h = height;
        }

        public int width() { return w; }
        public int height() { return h; }
    }

    /// <summary>Image file decoding (PNG, JPG, BMP, TGA ...).</summary>
    public class ImageHelper
    {
        /// <summary>Decodes the buffer's bytes as an image file; missing when they are not one.</summary>
        public static Optional<Image> decode(Buffer buffer)
        {
            Image image = DecodeBytes(buffer.Bytes);
            return image == null ? Optional<Image>.None : new Optional<Image>(image);
        }

        internal static Image DecodeBytes(byte[] bytes)
        {
            try
            {
                StbImageSharp.ImageInfo? info = StbImageSharp.ImageInfo.FromStream(new System.IO.MemoryStream(bytes));
                if (info == null) return null;
                return new Image(info.Value.Width, info.Value.Height);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>Settings for a new image target.</summary>
    public class ImageTargetParameters : RefBase
    {
        internal Image image;
        internal string name = "";
        internal string uid = "";
        internal string meta = "";
        internal float scale = 1f;

        public void setImage(Image image) { this.image = image; }
        public void setName(string name) { this.name = name ?? ""; }
        public void setUid(string uid) { this.uid = uid ?? ""; }
        public void setMeta(string meta) { this.meta = meta ?? ""; }
        public void setScale(float scale) { this.scale = scale; }
    }

    /// <summary>Something the tracker can look for. Each target gets a new runtime ID (1, 2, ...).</summary>
    public class Target : RefBase
    {
        private static int nextId;
        private readonly int id;
        internal string targetName = "";

        internal Target()
        {
            id = ++nextId;
        }

        public string name() { return targetName; }
        public int runtimeID() { return id; }
    }

    /// <summary>A planar image target.</summary>
    public class ImageTarget : Target
    {
        private readonly List<Image> imageList = new List<Image>();
        private float targetScale = 1f;

        /// <summary>Makes a target from parameters; missing when no image was set.</summary>
        public static Optional<ImageTarget> createFromParameters(ImageTargetParameters parameters)
        {
            if (parameters == null || parameters.image == null) return Optional<ImageTarget>.None;
            ImageTarget target = new ImageTarget { targetName = parameters.name, targetScale = parameters.scale };
            target.imageList.Add(parameters.image);
            return new Optional<ImageTarget>(target);
        }

        /// <summary>
        /// Makes a target from packed target data. Here the data is an image file: the target gets
        /// that image, an empty name and scale 1; other bytes give a missing value.
        /// </summary>
        public static Optional<ImageTarget> createFromTargetData(Buffer buffer)
        {
            Image image = buffer == null ? null : ImageHelper.DecodeBytes(buffer.Bytes);
            if (image == null) return Optional<ImageTarget>.None;
            ImageTarget target = new ImageTarget();
            target.imageList.Add(image);
            return new Optional<ImageTarget>(target);
        }

        /// <summary>The target's images (a copy of the list).</summary>
        public List<Image> images() { return new List<Image>(imageList); }

        /// <summary>Physical width scale of the target.</summary>
        public float scale() { return targetScale; }
    }

    /// <summary>Where a target path points.</summary>
    public enum PathType
    {
        Absolute,
        StreamingAssets
    }
}
