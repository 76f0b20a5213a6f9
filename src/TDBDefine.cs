/*
 * Defines shared text-size and column-count constants; the file loader reads each column name as
 * exactly cnCulumnNameTextCount characters.
 */
namespace TDBLoader
{
    public class Class1
    {
    }
    public class TDBDefine
    {
        public const int cnCulumnNameTextCount = 32;
        public const int cnShortTextCount = 32;
        public const int cnMediumTextCount = 64;
        public const int cnLargeTextCount = 256;
        public const int MAX_COLUMN_COUNT = 150;
    }
}
