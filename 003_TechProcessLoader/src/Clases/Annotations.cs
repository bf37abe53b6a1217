/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace TechProcessLoader.Clases
{
    public class Annotations
    {
        public Annotations()
        {
        }
    }
    
}
