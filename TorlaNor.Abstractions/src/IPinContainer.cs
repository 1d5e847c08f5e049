/*
 * Anything that carries a PIN as a readable and writable string.
 */
namespace TorlaNor.Abstractions
{
    public interface IPinContainer
    {
        string Pin { get; set; }
    }
}
