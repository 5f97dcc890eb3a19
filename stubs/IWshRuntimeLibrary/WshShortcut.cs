// Stand-in for the Windows Script Host shortcut object: Save writes a shell link (.lnk) file with the target as
// local base path, the description, working folder and icon.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    internal sealed class WshShortcut : IWshShortcut
    {
        private const int HasLinkInfo = 0x02;
        private const int HasName = 0x04;
        private const int HasWorkingDir = 0x10;
        private const int HasIconLocation = 0x40;
        private const int IsUnicode = 0x80;
        private static readonly Guid LinkClassId = new Guid("00021401-0000-0000-C000-000000000046");

        public WshShortcut(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public string TargetPath { get; set; } = "";

        public int WindowStyle { get; set; } = 1;

        public string Description { get; set; } = "";

        public string WorkingDirectory { get; set; } = "";

        public string IconLocation { get; set; } = "";

        public void Save()
        {
            string iconFile = IconLocation ?? "";
            int iconIndex = 0;
            int comma = iconFile.LastIndexOf(',');
            if (comma >= 0)
            {
                int.TryParse(iconFile.Substring(comma + 1).Trim(), out iconIndex);
                iconFile = iconFile.Substring(0, comma).Trim();
            }
            int flags = HasLinkInfo | IsUnicode
                | (string.IsNullOrEmpty(Description) ? 0 : HasName)
                | (string.IsNullOrEmpty(WorkingDirectory) ? 0 : HasWorkingDir)
                | (iconFile.Length == 0 ? 0 : HasIconLocation);

            var link = new BinaryWriter(new MemoryStream());
            link.Write(0x4C);
            link.Write(LinkClassId.ToByteArray());
            link.Write(flags);
            link.Write(0);
            link.Write(new byte[8 * 3]);
            link.Write(0);
            link.Write(iconIndex);
            link.Write(WindowStyle);
            link.Write((short)0);
            link.Write(new byte[2 + 4 + 4]);
            // Unlike the Windows Script Host, which records the target's real volume and an item
            // ID list, this stub writes no ID list and always describes the target as lying on a
            // fixed drive, whatever the path is.
            WriteLinkInfo(link, TargetPath ?? "");
            if ((flags & HasName) != 0)
            {
                WriteString(link, Description);
            }
            if ((flags & HasWorkingDir) != 0)
            {
                WriteString(link, WorkingDirectory);
            }
            if ((flags & HasIconLocation) != 0)
            {
                WriteString(link, iconFile);
            }
            link.Write(0);
            File.WriteAllBytes(FullName, ((MemoryStream)link.BaseStream).ToArray());
        }

        /// <summary>LinkInfo with a VolumeID for a fixed drive and the target as local base path, in ANSI and in
        /// Unicode.</summary>
        private static void WriteLinkInfo(BinaryWriter link, string target)
        {
            byte[] volumeId = { 0x11, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0, 0, 0x10, 0, 0, 0, 0 };
            byte[] ansiPath = Encoding.Default.GetBytes(target + "\0");
            byte[] unicodePath = Encoding.Unicode.GetBytes(target + "\0");
            const int headerSize = 0x24;
            int volumeOffset = headerSize;
            int ansiOffset = volumeOffset + volumeId.Length;
            int suffixOffset = ansiOffset + ansiPath.Length;
            int unicodeOffset = suffixOffset + 1;
            int unicodeSuffixOffset = unicodeOffset + unicodePath.Length;
            int size = unicodeSuffixOffset + 2;
            link.Write(size);
            link.Write(headerSize);
            link.Write(1);
            link.Write(volumeOffset);
            link.Write(ansiOffset);
            link.Write(0);
            link.Write(suffixOffset);
            link.Write(unicodeOffset);
            link.Write(unicodeSuffixOffset);
            link.Write(volumeId);
            link.Write(ansiPath);
            link.Write((byte)0);
            link.Write(unicodePath);
            link.Write((short)0);
        }

        private static void WriteString(BinaryWriter link, string value)
        {
            link.Write((ushort)value.Length);
            link.Write(Encoding.Unicode.GetBytes(value));
        }
    }
}
