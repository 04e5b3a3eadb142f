// Stand-in for the outside library namespace Error, which the game imports but takes nothing from: the
// namespace must exist, so it holds this one empty type, named like no type the importing files use.
namespace Error
{
    public static class ErrorPlaceholder
    {
    }
}
