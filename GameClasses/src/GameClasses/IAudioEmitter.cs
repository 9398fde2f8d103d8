/*
 * Exposes the position, orientation vectors and velocity an object offers as a sound source.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace GameClasses
{
    public interface IAudioEmitter
    {
        Vector3 Position { get; } 
        Vector3 Forward { get; }  
        Vector3 Up { get; }       
        Vector3 Velocity { get; } 
    }
}
