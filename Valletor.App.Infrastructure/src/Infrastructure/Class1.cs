/*
 * Declares an empty public class that has no members or behavior.
 */
namespace Infrastructure;

public class Class1
{

}
