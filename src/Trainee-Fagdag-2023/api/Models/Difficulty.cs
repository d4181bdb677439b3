/*
 * Has no string converter, so System.Text.Json writes it as a number: Easy 0, Medium 1, Hard 2.
 */
namespace models
{
    public enum Difficulty
    {
        Easy,
        Medium,
        Hard
    }
}
