// Stands in for Unity's textures and sprites: a Texture2D keeps its size and pixels;
// EncodeToPNG and EncodeToJPG give PNG bytes that LoadImage reads back (nothing is rendered).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }

        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            // Format and mipChain are ignored, and every texture keeps 32-bit RGBA pixels, whereas
            // Unity stores the format asked for.
            Resize(width, height);
        }

        private void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color32[w * h];
        }

        public Color[] GetPixels()
        {
            var result = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++) result[i] = pixels[i];
            return result;
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return result;
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < pixels.Length && i < colors.Length; i++) pixels[i] = colors[i];
        }

        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

        /// <summary>Reads from the screen; nothing is rendered here, so the area stays blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>
        /// Does nothing here, since reads and encoding use the pixel array directly; in Unity,
        /// Apply uploads the changes to the graphics card.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Both JPG methods give PNG bytes and ignore quality, whereas Unity returns JPEG data.
        /// </summary>
        public byte[] EncodeToJPG() { return EncodeToPNG(); }

        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }

        /// <summary>An RGBA PNG, rows top first as PNG stores them (Unity's rows are bottom first).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Reads a PNG (8-bit grey, RGB or RGBA, not interlaced) into this texture.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG is read, and only 8-bit non-interlaced files; Unity's LoadImage also takes
            // JPG files and other PNG bit depths.
            if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80) return false;
            int pos = 8, w = 0, h = 0, channels = 4;
            var idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int length = ReadInt(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (type == "IHDR")
                {
                    w = ReadInt(data, pos + 8);
                    h = ReadInt(data, pos + 12);
                    if (data[pos + 16] != 8 || data[pos + 20] != 0) return false;
                    int colorType = data[pos + 17];
                    channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
                    if (channels == 0) return false;
                }
                else if (type == "IDAT") idat.Write(data, pos + 8, length);
                pos += length + 12;
            }
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] bytes = raw.ToArray();
            int stride = w * channels;
            var prior = new byte[stride];
            var line = new byte[stride];
            Resize(w, h);
            for (int row = 0; row < h; row++)
            {
                int at = row * (stride + 1);
                byte filter = bytes[at];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? line[i - channels] : 0, b = prior[i], c = i >= channels ? prior[i - channels] : 0;
                    int pred = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
                    line[i] = (byte)(bytes[at + 1 + i] + pred);
                }
                for (int x = 0; x < w; x++)
                {
                    int p = x * channels;
                    byte r = line[p], g = channels >= 3 ? line[p + 1] : r, bl = channels >= 3 ? line[p + 2] : r;
                    byte al = channels == 4 ? line[p + 3] : channels == 2 ? line[p + 1] : (byte)255;
                    pixels[(h - 1 - row) * w + x] = new Color32(r, g, bl, al);
                }
                Array.Copy(line, prior, stride);
            }
            return true;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static void Chunk(Stream png, string type, byte[] body)
        {
            var head = new byte[8];
            WriteInt(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            png.Write(head);
            png.Write(body);
            uint crc = Crc(head, 4, 4, 0xFFFFFFFF);
            crc = Crc(body, 0, body.Length, crc) ^ 0xFFFFFFFF;
            var tail = new byte[4];
            WriteInt(tail, 0, (int)crc);
            png.Write(tail);
        }

        private static uint Crc(byte[] data, int start, int count, uint crc)
        {
            for (int i = start; i < start + count; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }

        private static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        private static int ReadInt(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is dropped, whereas a Unity sprite keeps it and reports it
            // through its pivot property.
            return new Sprite { texture = texture, rect = rect };
        }
    }
}
