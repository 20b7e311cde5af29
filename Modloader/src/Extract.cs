/*
 * Declares an empty class with no fields, methods or other members.
 */
namespace Modloader
{
    class Extract
    {
    }
}
