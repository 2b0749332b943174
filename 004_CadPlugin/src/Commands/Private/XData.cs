/*
 * Declares an empty class XData with no members.
 */
namespace CadPlugin.Commands.Private
{
    class XData
    {
    }
}
