internal abstract class TextFormatBase
{
}
