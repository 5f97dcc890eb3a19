using System;
using System.IO;
using System.IO.Packaging;

namespace GrapeCity.IO.Packaging
{
    /// <summary>A part of a spreadsheet file's package (a sheet, a drawing, an image...), over the framework's package part.</summary>
    public class PackagePart
    {
        private readonly System.IO.Packaging.PackagePart part;

        public PackagePart(System.IO.Packaging.PackagePart part)
        {
            this.part = part ?? throw new ArgumentNullException(nameof(part));
        }

        public Package Package => part.Package;

        public Uri Uri => part.Uri;

        public string ContentType => part.ContentType;

        public Stream GetStream() => part.GetStream();

        public bool RelationshipExists(string id) => part.RelationshipExists(id);

        public PackageRelationship GetRelationship(string id) => part.GetRelationship(id);

        public PackageRelationshipCollection GetRelationships() => part.GetRelationships();
    }
}
