// Data, audio, asset bundles, zip and crypto services, called the way their callers call them, on data made here.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Loxodon.Framework.Bundles;
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;
using Xunit;

namespace Tests
{
    public sealed class DataServicesTests : IDisposable
    {
        /// <summary>
        /// Each xUnit test runs on a new instance of this class, so every test gets its own
        /// uniquely named temporary folder, created in the constructor and deleted with its
        /// contents in Dispose.
        /// </summary>
        private readonly string temp = Path.Combine(Path.GetTempPath(), "servicetests-" + Guid.NewGuid().ToString("N"));

        public DataServicesTests()
        {
            Directory.CreateDirectory(temp);
        }

        public void Dispose()
        {
            // These environment variables and static flags live for the whole process, and test
            // parallelisation is switched off, so they are cleared here or the next test would
            // still point at this test's deleted folder.
            Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS", null);
            Environment.SetEnvironmentVariable("UNITY_RESOURCES", null);
            GameRoot.audioLoad = false;
            ZipUtil.isRootPath = false;
            Host.Reset();
            Directory.Delete(temp, true);
        }

        private string Write(string relative, string text)
        {
            return Write(relative, Encoding.UTF8.GetBytes(text));
        }

        private string Write(string relative, byte[] bytes)
        {
            string path = Path.Combine(temp, relative);
            // Creates every missing parent folder of nested paths such as
            // Audios/Bundles/UI/click.wav; an existing file at the path is overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// Arguments come in pairs, entry name then entry text, so the count must be even; an odd
        /// count runs past the end at nameThenText[i + 1].
        /// </summary>
        private static byte[] Zip(params string[] nameThenText)
        {
            using (var memory = new MemoryStream())
            {
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create))
                {
                    for (int i = 0; i < nameThenText.Length; i += 2)
                    {
                        using (var writer = new StreamWriter(zip.CreateEntry(nameThenText[i]).Open()))
                        {
                            writer.Write(nameThenText[i + 1]);
                        }
                    }
                }
                // Read only after the archive is disposed, because ZipArchive writes its central
                // directory on disposal; ToArray still works on the MemoryStream the archive
                // closed.
                return memory.ToArray();
            }
        }

        /// <summary>
        /// The routine only advances while Host runs frames, so it must finish within the given
        /// count, ten by default, before the caller's assertions read its result.
        /// </summary>
        private static void Run(MonoBehaviour host, IEnumerator routine, int frames = 10)
        {
            host.StartCoroutine(routine);
            Host.RunFrames(frames);
        }

        // ---------------------------------------------------------------- data

        [Fact]
        public void DataManagerLoadsATableAndDropsItWhenTheFileIsGone()
        {
            using (new PlayerSession("AnatomyPCGameInstall", "AnatomyPCScene"))
            {
                // Write returns the file path; its folder plus a trailing slash is kept because
                // the delete below builds the file path by plain concatenation.
                string folder = Path.GetDirectoryName(Write("m/ModelCatalogInfo.dat",
                    "{\"InfoList\":[{\"Name\":\"Heart\",\"Models\":[\"Atrium\",\"Ventricle\"]}]}")) + "/";
                DataManager data = MonoSingleton<DataManager>.Instance;
                Run(data, data.LoadAsynData<ModelCatalogInfo>(folder, "ModelCatalogInfo"));
                Assert.Equal(new[] { "Atrium", "Ventricle" }, data.GetTable<ModelCatalogInfo>("ModelCatalogInfo")["Heart"].Models);

                File.Delete(folder + "ModelCatalogInfo.dat");
                // Loading again after the file is gone is expected to clear the table rather than
                // keep the rows from the first load.
                Run(data, data.LoadAsynData<ModelCatalogInfo>(folder, "ModelCatalogInfo"));
                Assert.Null(data.GetTable<ModelCatalogInfo>("ModelCatalogInfo"));
            }
        }

        [Fact]
        public void ConfigReaderKeepsSectionsSkipsStarCommentsAndConfigWriterReplacesTheKeyOfItsSection()
        {
            // Trace: top = 1 comes before any header, so it lands in a Config section; the star
            // line is skipped, leaving top as Config's only key; url keeps everything after its
            // first '=', giving a=b; spaces around '=' are trimmed; and volume stays separate in
            // each section.
            string ini = "top = 1\r\n* a comment = no\r\n[Audio]\r\nvolume = 5\r\nurl = a=b\r\n\r\n[Video]\r\nvolume = 7\r\n";
            var dict = new ConfigReader(Encoding.UTF8.GetBytes(ini)).ReadDictionary();
            Assert.Equal("1", dict["Config"]["top"]);
            Assert.Equal(new[] { "top" }, dict["Config"].Keys);
            Assert.Equal("5", dict["Audio"]["volume"]);
            Assert.Equal("a=b", dict["Audio"]["url"]);
            Assert.Equal("7", dict["Video"]["volume"]);

            string path = Write("set.ini", ini);
            // The section is passed with its brackets, and only volume under [Video] changes; the
            // Audio volume must still read 5 once the file is read back.
            ConfigWriter.WriteDictionary(path, "[Video]", "volume", "9");
            dict = new ConfigReader(File.ReadAllBytes(path)).ReadDictionary();
            Assert.Equal("5", dict["Audio"]["volume"]);
            Assert.Equal("9", dict["Video"]["volume"]);
        }

        // ---------------------------------------------------------------- audio

        private static byte[] Wav(int samples)
        {
            // Builds a PCM WAV of silence with a 44-byte header: samples * 2 data bytes, because
            // each 16-bit mono sample takes two bytes.
            var data = new byte[samples * 2];
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            // The RIFF size 36 + data length counts the WAVE tag (4), the fmt chunk with its
            // header (24) and the data chunk header (8); the fmt fields give 8000 Hz and a byte
            // rate of 16000 = 8000 × 1 × 2, so Wav(4000) holds 8000 data bytes, half a second.
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data.Length); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(data.Length); w.Write(data);
            return stream.ToArray();
        }

        [Fact]
        public void AConfigItemListedTwiceStillInitialises()
        {
            // Config.dat is listed twice and only this list file exists in the folder; the test
            // has no assertions and passes as long as Init does not throw.
            Write("modelConfigItem.dat", "Config.dat\r\nmanifest.dat\r\nConfig.dat\r\n");
            Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS", temp);
            new AssetZipMgr().Init();
        }

        [Fact]
        public void AudioListIsReadAtStartAndClipsPlayByTheirId()
        {
            Write("Audios/Bundles/UI/click.wav", Wav(4000));
            Write("Audios/Bundles/Voice/bye.wav", Wav(4000));
            // Three clips are listed but only two files exist, so Voice/hello is missing when the
            // list is first read.
            Write("AudioList.txt", "Audios/Bundles/UI/click.wav\nAudios/Bundles/Voice/bye.wav\nAudios/Bundles/Voice/hello.wav\n");
            Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS", temp);
            // The extra install field is passed through to StartScene.Open, and the console line
            // "frames 5" is fed once the scene is open.
            using (var session = new PlayerSession("GameInstall", "NoScene", "audioAssetInstall=true").Input("frames 5"))
            {
                AudioManager audio = MonoSingleton<AudioManager>.Instance;
                Assert.Same(audio, SimpleContext.Get<IAudioManager>());
                audio.PreloadAudioClip(new[] { "UI" });
                Host.RunFrames(5);

                // Ids are the group folder under Audios/Bundles plus the file name without its
                // extension, so "UI/click" gives the clip named click.
                AudioSource source = audio.PlaySound("UI/click");
                Assert.Equal("click", source.clip.name);
                // A listed clip with no file returns null and writes a warning line to the log
                // instead of throwing.
                Assert.Null(audio.PlaySound("Voice/hello"));
                Assert.Contains("[Warning] 音频不存在：Voice/hello", session.Log);

                SimpleContext.Get<IAudioLoader>().UnloadAudios("UI");
                Assert.Null(audio.GetAudioClip("UI/click"));

                // A group whose fetch failed is loaded again when asked again.
                audio.PreloadAudioClip(new[] { "Voice" });
                Host.RunFrames(5);
                // The file is written only after the first Voice preload has had its five frames,
                // so the clip checked below can only come from the second request.
                Write("Audios/Bundles/Voice/hello.wav", Wav(4000));
                audio.PreloadAudioClip(new[] { "Voice" });
                Host.RunFrames(5);
                Assert.NotNull(audio.GetAudioClip("Voice/hello"));
            }
        }

        // ---------------------------------------------------------------- asset bundles

        private static byte[] Des(byte[] plain, string key, string iv)
        {
            // DES takes an 8-byte key and IV, so only the first 8 characters are used, and they
            // give 8 bytes only when they are ASCII; shorter strings throw. Mode and padding stay
            // at the .NET defaults, CBC and PKCS7.
            using (DES des = DES.Create())
            {
                des.Key = Encoding.UTF8.GetBytes(key.Substring(0, 8));
                des.IV = Encoding.UTF8.GetBytes(iv.Substring(0, 8));
                return des.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
            }
        }

        [Fact]
        public void ResMgrReadsTheBundleListDecryptsBundlesAndLoadsAnAssetByItsPath()
        {
            // The settings file under UNITY_RESOURCES supplies the Encrypt/ folder prefix and the
            // same key and IV that Des uses below, so the bundles decrypt.
            Write("res/AssetBundleSetting.json", "{\"Path\":\"Encrypt/\",\"EncryptKey\":\"testkey8\",\"EncryptIV\":\"testiv88\"}");
            Write("sa/Encrypt/config.txt", "{\"assetBundleInfos\":[{\"AssetName\":\"manifest\",\"BundleName\":\"manifest.unity3d\",\"ABType\":\"mf\"},"
                + "{\"AssetName\":\"pd\",\"BundleName\":\"pd.unity3d\",\"ABType\":\"ab\"}]}");
            // The bundle of type mf holds manifest.json, which maps Prefab/Data/Greeting to the
            // bundle named pd, without the .unity3d extension that the config list uses.
            Write("sa/Encrypt/manifest.unity3d", Des(Zip("manifest.json",
                "{\"AssetInfos\":[{\"AssetName\":\"Prefab/Data/Greeting\",\"BundleName\":\"pd\"}]}"), "testkey8", "testiv88"));
            Write("sa/Encrypt/pd.unity3d", Des(Zip("Greeting.txt", "hello"), "testkey8", "testiv88"));
            Environment.SetEnvironmentVariable("UNITY_RESOURCES", Path.Combine(temp, "res"));
            Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS", Path.Combine(temp, "sa"));

            ResMgr res = ResMgr.Instance;
            // The config names the bundle files and the manifest maps asset paths to bundles, so
            // the three steps run in this order, and the ten frames of Run must cover all of them.
            Run(res, Steps(res));
            Assert.Equal("hello", res.LoadAsset<TextAsset>("Prefab/Data/Greeting").text);
            Assert.Null(res.LoadAsset<TextAsset>("Prefab/Data/Missing"));
        }

        private static IEnumerator Steps(ResMgr res)
        {
            yield return res.LoadConfig("config.txt");
            yield return res.LoadManifest();
            yield return res.LoadAssetBundle("pd");
        }

        [Fact]
        public void LoxodonResManagerLoadsAnAssetOfAFolderManifestByItsMappedPath()
        {
            // The manifest lists its asset with the Assets/ prefix while the lookup below leaves
            // it out; the bundle file is a plain zip whose only entry is Info.txt.
            Write("model/manifest.dat", "{\"bundleInfos\":[{\"Name\":\"models/heart\",\"Filename\":\"heart.bundle\","
                + "\"Assets\":[\"Assets/Models/Heart/Info.txt\"]}]}");
            Write("model/heart.bundle", Zip("Info.txt", "heart info"));
            using (new PlayerSession("AnatomyPCGameInstall", "AnatomyPCScene"))
            {
                var res = (LoxodonResManager)SimpleContext.Get<IResLoad>();
                res.LoadResource(Path.Combine(temp, "model"));
                Assert.Equal("heart info", res.LoadAsset<TextAsset>("Models/Heart/Info.txt").text);
            }
        }

        private static BundleInfo Bundle(string name, bool published, params string[] assets)
        {
            return new BundleInfo { Name = name, Published = published, Assets = assets };
        }

        [Theory]
        [InlineData("Models/Heart/Info.txt", "new/heart")]
        [InlineData("models/heart/INFO.TXT", "new/heart")]
        [InlineData("Assets/Models/Heart/Info.txt", null)]
        [InlineData("Models/Hidden.txt", null)]
        [InlineData("Models/Eye.txt", "old/eye")]
        public void PathMappingFollowsTheMergedManifest(string path, string bundle)
        {
            // Trace: the added manifest brings new/heart and the unpublished new/hidden; removing
            // old/heart by name leaves new/heart as the only bundle holding Info.txt, while
            // old/eye stays.
            var manifest = new BundleManifest(new[] { Bundle("old/heart", true, "Assets/Models/Heart/Info.txt"),
                Bundle("old/eye", true, "Assets/Models/Eye.txt") }, "1");
            manifest.AddManifest(new BundleManifest(new[] { Bundle("new/heart", true, "Assets/Models/Heart/Info.txt"),
                Bundle("new/hidden", false, "Assets/Models/Hidden.txt") }, "1"));
            manifest.RemoveManifest(new BundleManifest(new[] { Bundle("old/heart", true) }, "1"));
            var parser = new SelbetoMappingPathInfoParser(manifest);

            // Paths are given without the Assets/ prefix and letter case is ignored, so both
            // spellings find new/heart; the full Assets/ path and the unpublished bundle's asset
            // give null.
            Assert.Equal(bundle, parser.Parse(path)?.BundleName);
        }

        // ---------------------------------------------------------------- zip and crypto

        [Fact]
        public void UnZipExtractsWithThePasswordAndRefusesAnEntryThatEscapesTheFolder()
        {
            byte[] bytes;
            using (var zip = new Ionic.Zip.ZipFile())
            using (var memory = new MemoryStream())
            {
                // DotNetZip encrypts entries added after Password is set, so both entries need the
                // password to extract.
                zip.Password = "secret";
                zip.AddEntry("Heart/Info.txt", "inside");
                // This entry's name climbs one level, so extracting it into out/Heart would create
                // out/escaped.txt, the file checked for below.
                zip.AddEntry("../escaped.txt", "outside");
                zip.Save(memory);
                bytes = memory.ToArray();
            }
            string folder = Path.Combine(temp, "out", "Heart");
            var counts = new System.Collections.Generic.List<double>();
            ZipUtil.UpNumObj = (index, count) => counts.Add(index);
            // The static isRootPath flag is set for this run and put back to false in Dispose.
            ZipUtil.isRootPath = true;
            try
            {
                IEnumerator run = ZipUtil.UnZip(bytes, folder, "secret");
                // Draining the enumerator by hand runs the extraction at once, with no frames;
                // yielded values are ignored.
                while (run.MoveNext()) { }
            }
            finally
            {
                // Cleared in finally so a failed run cannot leave later tests calling into this
                // test's list.
                ZipUtil.UpNumObj = null;
            }
            Assert.Equal("inside", File.ReadAllText(Path.Combine(folder, "Info.txt")));
            Assert.False(File.Exists(Path.Combine(temp, "out", "escaped.txt")));
            // The callback fires for both entries, the refused one included, with indexes counted
            // from 1.
            Assert.Equal(new[] { 1.0, 2.0 }, counts);
        }

        [Fact]
        public void LogonModelDecryptsAesAndHashesMd5AsWritten()
        {
            var logon = new LogonModel();
            // The expected string is the standard MD5 digest of "abc" in lowercase hexadecimal.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", logon.GetMD5("abc"));
            using (Aes aes = Aes.Create())
            {
                // A 16-byte key selects AES-128; ECB needs no IV and padding stays PKCS7, so the
                // 6-byte "user-7" encrypts to one 16-byte block, 24 Base64 characters.
                aes.Key = Encoding.UTF8.GetBytes("0123456789abcdef");
                aes.Mode = CipherMode.ECB;
                byte[] plain = Encoding.UTF8.GetBytes("user-7");
                string cipher = Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
                Assert.Equal("user-7", logon.DecryptAES(cipher, "0123456789abcdef"));
            }
            Assert.False(logon.Error);
            // Input that is not Base64 makes DecryptAES return null and set Error, which was still
            // false after the good call.
            Assert.Null(logon.DecryptAES("not base64!", "0123456789abcdef"));
            Assert.True(logon.Error);
        }
    }
}
