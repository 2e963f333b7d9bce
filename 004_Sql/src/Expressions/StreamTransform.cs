/*
 * StreamTransform is a delegate that takes two Stream arguments and returns nothing.
 */
using System.IO;
using Renlaza.FX;

namespace Expressions {
    public delegate void StreamTransform(Stream a1, Stream a2);
}
