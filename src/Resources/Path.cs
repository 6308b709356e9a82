/*
 * Declares an internal, empty Path class whose constructor does nothing.
 */
using Tao.Platform.Windows;
using Tao.OpenGl;

using ArcEngine;

namespace ArcEngine.Resources
{
    class Path
    {
        public Path()
        {
        }
    }
}
