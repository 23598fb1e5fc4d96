/*
 * Manages zip packages: choosing a file to unzip or a folder to zip, decompressing and
 * multi-compressing, reporting save and decompress progress and the current file, and listing
 * entries under a path.
 */
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 压缩包管理接口（AssetZipMgr 实现）
    /// </summary>
    public interface IZIP
    {
        string ZipPath { get; set; }

        bool CompressMultiSuccess { get; set; }

        float GetSaveProcess { get; }

        float GetDecompProcess { get; }

        string GetCurZipFileName { get; }

        string LoadZipTempPath { get; set; }

        void Init();

        string SelectUnzipFile();

        string SelectZipFolder();

        void Decompression();

        void CompressMulti();

        List<ZipFileInfo> GetZipList(string path, List<ZipFileInfo> childPath = null);

        void Clear();
    }
}
