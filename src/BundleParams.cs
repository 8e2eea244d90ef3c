/*
 * Plain value struct for one bundle: names, versions, file size and a checksum string.
 */
using UnityEngine;

public struct BundleParams
{
    public string name;
    public string fileName;
    public int version;
    public int filesize;
    public string crc;
    public int fullVersion;
}
