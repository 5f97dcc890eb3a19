// Stand-in for the vendor's GrapeCity.Win.Editors.AlternateText: what an editor shows while its value is empty,
// DisplayNull when it does not have the focus, Null while it is edited.
namespace GrapeCity.Win.Editors
{
    public class AlternateText
    {
        public AlternateTextInfo DisplayNull { get; } = new AlternateTextInfo();

        public AlternateTextInfo Null { get; } = new AlternateTextInfo();
    }
}
