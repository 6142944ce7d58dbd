/*
 * Serializable asset listing resource packages. Each PackageItem holds file names, integer file
 * sizes, a pack size, a pack path and a compression flag.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ResPackage : ScriptableObject
{
    [Serializable]
    public class PackageItem
    {
        public List<string> fileList = new List<string>();
        public List<int> fileSizeList = new List<int>();
        public int packSize;
        public string packPath;

        public bool isCompress;
    }
    public List<PackageItem> packList = null;

}
