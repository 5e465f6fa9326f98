/*
 * Letters A to Z take the values 0 to 25, so RUPEE is 26 and the named symbols follow in order.
 */
using System.Security.Cryptography;

namespace Lorbetix.ValsaVel.ClassicDesktop
{
    public enum CurrencyCharacter
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        RUPEE, YEN, POUND, EURO, WON, DIRHAM, RIYAL, RIYAL_2, DOLLAR, SPACE,
        SLASH_AND_DOT, DOT, YUAN, NEW_SHEKEL, DONG, RUPIAH, SOL, PESO,
    }
}
