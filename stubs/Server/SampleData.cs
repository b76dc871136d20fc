// Part of the game-server stand-in: the sample data written into an empty data folder.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// A dozen pictures (p01..p12: two pages), three banners (h5, pic, join_qq_group), blank PNG icons (none for
    /// p10, which shows the placeholder), an avatar, model bundles for p01 (2 groups), p02 (1) and p03 (3) only, and the
    /// attribution table: the cid of each channel (the Player's channel "player" is attributed to cid "100").
    /// </summary>
    static class SampleData
    {
        static readonly string[] Titles = { "小猫", "小狗", "兔子", "熊猫", "狐狸", "小鸟", "金鱼", "乌龟", "小鹿", "企鹅", "松鼠", "刺猬" };
        static readonly string[] Groups = { "body", "head", "hat" };

        public static void Write(string dir, string files)
        {
            Directory.CreateDirectory(dir);
            var pictures = new JsonArray();
            for (int i = 1; i <= Titles.Length; i++)
            {
                string pid = $"p{i:00}";
                pictures.Add(new JsonObject {
                    ["pid"] = pid, ["id"] = i.ToString(), ["title"] = Titles[i - 1], ["is_new"] = i <= 3, ["res_version"] = "1",
                    ["lock_type"] = "0", ["lock_data"] = "", ["ad_color_no"] = ""
                });
                if (i != 10)
                {
                    Put(files, $"pic/{pid}/icon.jpg", Png(240, 120, 60));
                    Put(files, $"pic/{pid}/grey_icon.jpg", Png(160, 160, 160));
                }
                if (i <= 3)
                {
                    var bundle = new JsonObject { [pid] = Model(pid, i == 1 ? 2 : i == 2 ? 1 : 3) };
                    Put(files, $"pic/{pid}/Android/model.asset", Encoding.UTF8.GetBytes(bundle.ToJsonString(GameServer.Json)));
                }
            }
            var banners = new JsonArray(
                Banner("h5", 1, new JsonObject { ["action"] = "h5", ["url"] = "http://h5.example/event" }),
                Banner("pic", 2, new JsonObject { ["action"] = "pic", ["data"] = new JsonObject { ["pid"] = "p02" } }),
                Banner("join_qq_group", 3, new JsonObject {
                    ["action"] = "join_qq_group", ["key"] = "qq-group-key", ["ioskey"] = "qq-group-ioskey", ["iosuin"] = "10000"
                }));
            for (int i = 1; i <= 3; i++) Put(files, $"banner/{i}.png", Png(90, 160, 240));
            Put(files, "avatar/default.png", Png(200, 200, 240));
            File.WriteAllText(Path.Combine(dir, "banners.json"), banners.ToJsonString(GameServer.Json));
            File.WriteAllText(Path.Combine(dir, "pictures.json"), pictures.ToJsonString(GameServer.Json));
            var cids = new JsonObject { ["player"] = "100" };
            File.WriteAllText(Path.Combine(dir, "cids.json"), cids.ToJsonString(GameServer.Json));
        }

        static JsonObject Banner(string action, int n, JsonObject extra) =>
            new JsonObject { ["action"] = action, ["img"] = $"banner/{n}.png", ["extra_data"] = extra };

        static void Put(string files, string path, byte[] data)
        {
            var file = Path.Combine(files, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, data);
        }

        /// <summary>
        /// A model prefab tree: the root with ModeControl (views "default" and one per group), Animation and Rigidbody;
        /// each group a row of three parts (MeshRenderer) with a BoxCollider around them; a camera "camera_&lt;group&gt;"
        /// per group beside the groups. A group's view is close enough that a part fills about 350 pixels of the screen's
        /// height, so a picture dropped with the finger on its part (the picture held 160 pixels above it) covers it.
        /// </summary>
        static JsonObject Model(string pid, int groupCount)
        {
            var names = Groups.Take(groupCount).ToArray();
            var views = new JsonArray(View("default", 0, -10, 37.1f));
            var children = new JsonArray();
            for (int g = 0; g < groupCount; g++)
            {
                float y = (g - (groupCount - 1) / 2f) * 1.2f;
                views.Add(View(names[g], y, -5, 40f));
                var parts = new JsonArray();
                for (int p = 0; p < 3; p++)
                {
                    parts.Add(new JsonObject {
                        ["name"] = names[g] + (p + 1),
                        ["components"] = new JsonArray(
                            new JsonObject { ["type"] = "Transform", ["localPosition"] = Vec((p - 1) * 0.65f, 0, 0), ["localScale"] = Vec(0.5f, 0.9f, 0.5f) },
                            new JsonObject { ["type"] = "MeshRenderer", ["sharedMaterials"] = new JsonArray("Mat/Part") })
                    });
                }
                children.Add(new JsonObject {
                    ["name"] = names[g],
                    ["components"] = new JsonArray(
                        new JsonObject { ["type"] = "Transform", ["localPosition"] = Vec(0, y, 0) },
                        new JsonObject { ["type"] = "BoxCollider", ["center"] = Vec(0, 0, 0), ["size"] = Vec(1.9f, 1f, 0.6f) }),
                    ["children"] = parts
                });
            }
            foreach (var name in names)
                children.Add(new JsonObject {
                    ["name"] = "camera_" + name,
                    ["components"] = new JsonArray(new JsonObject { ["type"] = "Camera", ["enabled"] = false })
                });
            return new JsonObject {
                ["name"] = pid,
                ["components"] = new JsonArray(
                    new JsonObject { ["type"] = "ModeControl", ["m_oCameraViews"] = Dict(views) },
                    new JsonObject { ["type"] = "Animation" },
                    new JsonObject { ["type"] = "Rigidbody" }),
                ["children"] = children
            };
        }

        /// <summary>A camera view (PositionIte) looking along +z from (0, y, z).</summary>
        static JsonObject View(string name, float y, float z, float fov) => new JsonObject {
            ["name"] = name, ["position"] = Xyz(0, y, z), ["rotation"] = Xyz(0, 0, 0), ["view"] = fov
        };

        /// <summary>A SerializableDictionary keyed by each view's name, in the lists of keys and values it keeps.</summary>
        static JsonObject Dict(JsonArray views) => new JsonObject {
            ["keys"] = new JsonArray(views.Select(v => (JsonNode)(string)v["name"]).ToArray()),
            ["values"] = views
        };

        static JsonObject Xyz(float x, float y, float z) => new JsonObject { ["x"] = x, ["y"] = y, ["z"] = z };

        static JsonArray Vec(float x, float y, float z) => new JsonArray(x, y, z);

        /// <summary>A 4x4 PNG of one colour.</summary>
        static byte[] Png(byte r, byte g, byte b)
        {
            const int n = 4;
            var raw = new byte[n * (1 + n * 3)];
            for (int i = 0; i < raw.Length; i++) raw[i] = (i % (1 + n * 3)) == 0 ? (byte)0 : new[] { r, g, b }[(i % (1 + n * 3) - 1) % 3];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, n, 0, 0, 0, n, 8, 2, 0, 0, 0 });
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var word = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
            s.Write(word);
            s.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (var b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
            s.Write(word);
        }
    }
}
