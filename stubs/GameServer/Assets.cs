// Stand-in for the asset server: the files the app downloads (covers, featured banners, chapter art,
// sounds, album) are blank placeholders made here from the names in the data (no art is on this
// machine); files under data/assets, if any, are served instead. Folders are zipped on request.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Asset files by path relative to the app's GameAssets folder.</summary>
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private static readonly byte[] BlankPng = Png(8, 8), BlankJpeg = Jpeg();

        private void BuildAssets()
        {
            foreach (var book in _books)
            {
                string id = (string)book["Id"];
                foreach (var name in new[] { "thumb", "banner", "cover" })
                    AddFile(id + "/Cover/" + name + ".jpg");
                foreach (var cg in CgFiles(book, true))
                    AddFile(cg);
            }
            foreach (var f in _featured)
                AddFile("Featured/" + f["Id"] + ".jpg");
            foreach (var ch in _chapters.Values)
                foreach (var path in ChapterFiles(ch))
                    AddFile(path);
            foreach (var item in _iaps.Concat(_news))
                foreach (var key in new[] { "ImageLink", "IconLink", "BannerLink" })
                    if (!string.IsNullOrEmpty((string)item[key]) && !((string)item[key]).Contains("://"))
                        AddFile((string)item[key]);
            string own = Path.Combine(_dataDir, "assets");
            if (Directory.Exists(own))
                foreach (var file in Directory.GetFiles(own, "*", SearchOption.AllDirectories))
                    _files[file.Substring(own.Length + 1).Replace('\\', '/')] = File.ReadAllBytes(file);
        }

        private void AddFile(string path)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            // Files with other extensions, such as the .ogg sounds, get zero bytes. An empty file
            // is not a valid Ogg stream, because Ogg data starts with the "OggS" capture pattern.
            _files[path] = ext == ".png" ? BlankPng : ext == ".jpg" || ext == ".jpeg" ? BlankJpeg
                : ext == ".txt" ? Encoding.ASCII.GetBytes("0 0") : new byte[0];
        }

        /// <summary>The files a chapter's commands name (backgrounds, sounds, characters, avatars, choice images, icons).</summary>
        private static IEnumerable<string> ChapterFiles(JObject ch)
        {
            string b = (string)ch["BookId"] + "/";
            foreach (var t in ch["TokenList"])
            {
                string S(string key) => (string)t[key];
                string chara = b + "Characters/" + S("CharaName") + "/";
                var paths = new List<string>();
                switch (S("Type"))
                {
                    case "ChangeBG":
                    case "SetPhoneBG": paths.Add(b + "Background/" + S("BackgroundId") + ".jpg"); break;
                    case "PlayBGM": paths.Add(b + "BGM/" + S("SoundId") + ".ogg"); break;
                    case "PlaySFX":
                    case "PlayAmbience": paths.Add(b + "SFX/" + S("SoundId") + ".ogg"); break;
                    case "SetCharacter":
                    case "SetVideoCaller":
                        string body = chara + S("BodyId") + "/";
                        paths.AddRange(new[] { body + S("BodyId") + ".png", body + "EyesPosition.txt", body + "MouthPosition.txt",
                            S("EyesId") == null ? null : chara + "Eyes/" + S("EyesId") + ".png",
                            S("MouthId") == null ? null : chara + "Mouth/" + S("MouthId") + ".png" });
                        break;
                    case "SetAvatar": paths.Add(chara + "Avatar/" + S("AvatarId") + ".png"); break;
                    case "ImageChoice": paths.Add(b + "Image Choice/" + S("ImageId") + ".png"); break;
                    case "FullImageChoice": paths.Add(b + "Full Image Choice/" + S("ImageId") + ".png"); break;
                    case "ShowFeedback": paths.Add(b + "Feedback Icon/" + S("IconId") + ".png"); break;
                }
                foreach (var path in paths.Where(p => p != null))
                    yield return path;
            }
        }

        private static IEnumerable<string> CgFiles(JObject book, bool full)
        {
            foreach (var cg in book["CGList"] ?? new JArray())
            {
                yield return book["Id"] + "/Album/" + cg["Id"] + ".jpg";
                if (full)
                    yield return book["Id"] + "/Background/" + cg["Id"] + ".jpg";
            }
        }

        /// <summary>get_asset_book: a zip of the art of chapters from_ch+1..to_ch with version.txt = to_ch.</summary>
        private JObject AssetBook(JObject q, string baseUrl)
        {
            var book = Book(q);
            string name = book["Id"] + "_" + (int)q["from_ch"] + "_" + (int)q["to_ch"];
            int size = Asset("zip/" + name + ".zip").Body.Length;
            return new JObject { ["path"] = baseUrl + "assets/zip/" + name + ".zip", ["need_storage"] = (size + (1 << 20) - 1) / (1 << 20) + " MB" };
        }

        /// <summary>
        /// assets/&lt;path&gt; serves one file; assets/zip/home.zip the covers and featured banners;
        /// assets/zip/&lt;book&gt;_&lt;from&gt;_&lt;to&gt;.zip chapter art; assets/zip/&lt;book&gt;_album.zip or _cg.zip the album.
        /// </summary>
        private Reply Asset(string path)
        {
            var zip = Regex.Match(path, @"^zip/(.+)\.zip$");
            if (!zip.Success)
            {
                if (!_files.TryGetValue(path, out var bytes))
                    return Json(new JObject { ["error"] = "not_found" }, 404);
                string ext = Path.GetExtension(path).ToLowerInvariant();
                return new Reply { Type = ext == ".png" ? "image/png" : ext == ".jpg" ? "image/jpeg" : "application/octet-stream", Body = bytes };
            }
            string name = zip.Groups[1].Value;
            var entries = new Dictionary<string, byte[]>();
            var range = Regex.Match(name, @"^(.+)_(\d+)_(\d+)$");
            var album = Regex.Match(name, @"^(.+)_(album|cg)$");
            if (name == "home")
            {
                foreach (var kv in _files.Where(f => f.Key.StartsWith("Featured/") || f.Key.Contains("/Cover/")))
                    entries[kv.Key] = kv.Value;
            }
            else if (range.Success && FindBook(range.Groups[1].Value) is JObject book)
            {
                int from = int.Parse(range.Groups[2].Value), to = int.Parse(range.Groups[3].Value);
                foreach (var id in ChapterIds(book).Skip(from).Take(Math.Max(0, to - from)))
                    foreach (var file in ChapterFiles(_chapters[id]))
                        entries[file] = _files[file];
                entries[book["Id"] + "/version.txt"] = Encoding.ASCII.GetBytes(to.ToString());
            }
            else if (album.Success && FindBook(album.Groups[1].Value) is JObject albumBook)
            {
                foreach (var file in CgFiles(albumBook, album.Groups[2].Value == "cg"))
                    entries[file] = _files[file];
            }
            else
                return Json(new JObject { ["error"] = "not_found" }, 404);
            using (var ms = new MemoryStream())
            {
                using (var archive = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    foreach (var kv in entries)
                        using (var s = archive.CreateEntry(kv.Key).Open())
                            s.Write(kv.Value, 0, kv.Value.Length);
                return new Reply { Type = "application/zip", Body = ms.ToArray() };
            }
        }

        #region Blank images

        /// <summary>A transparent RGBA PNG, its zlib data in one stored block.</summary>
        private static byte[] Png(int w, int h)
        {
            var raw = new byte[h * (1 + w * 4)];
            var z = new List<byte> { 0x78, 0x01, 0x01, (byte)raw.Length, (byte)(raw.Length >> 8), (byte)~raw.Length, (byte)(~raw.Length >> 8) };
            z.AddRange(raw);
            uint a = 1, b = 0;
            foreach (var x in raw) { a = (a + x) % 65521; b = (b + a) % 65521; }
            z.AddRange(BigEndian((b << 16) | a));
            var png = new List<byte> { 137, 80, 78, 71, 13, 10, 26, 10 };
            Chunk(png, "IHDR", BigEndian((uint)w).Concat(BigEndian((uint)h)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(List<byte> png, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (var x in body)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            png.AddRange(BigEndian((uint)data.Length));
            png.AddRange(body);
            png.AddRange(BigEndian(~crc));
        }

        private static byte[] BigEndian(uint v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        /// <summary>An 8x8 grey baseline JPEG: one block, DC 0 and end-of-block, each coded "0" by one-code Huffman tables.</summary>
        private static byte[] Jpeg()
        {
            var j = new List<byte> { 0xFF, 0xD8, 0xFF, 0xDB, 0x00, 0x43, 0x00 };
            j.AddRange(Enumerable.Repeat((byte)1, 64));
            j.AddRange(new byte[] { 0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x08, 0x00, 0x08, 0x01, 0x01, 0x11, 0x00 });
            foreach (byte table in new byte[] { 0x00, 0x10 })
            {
                j.AddRange(new byte[] { 0xFF, 0xC4, 0x00, 0x14, table, 0x01 });
                j.AddRange(new byte[16]);
            }
            j.AddRange(new byte[] { 0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00, 0x3F, 0xFF, 0xD9 });
            return j.ToArray();
        }

        #endregion
    }
}
