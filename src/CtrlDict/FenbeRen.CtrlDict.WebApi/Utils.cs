/*
 * Clamps pagination arguments in place: the page to at least 1, and the size between 1 and 100.
 */
namespace FenbeRen.CtrlDict.WebApi;


internal class ControllerUtils
{
    public static void NormalizePaginationArgs(ref int pageNumber, ref int pageSize)
    {
        if (pageNumber < 1) pageNumber = 1;
        if (pageSize < 1) pageSize = 1;
        if (pageSize > 100) pageSize = 100;
    }
}
