/*
 * Source kinds to process; Auto means choose by file extension.
 */
namespace Cruncher
{
    public enum CrunchType
    {
        Undefined = 0,
        Auto = 1,
        JavaScript = 2,
        Css = 3,
        Html = 4
    }
}
