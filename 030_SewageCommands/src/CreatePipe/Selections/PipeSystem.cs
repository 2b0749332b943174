/*
 * Choices for shaft inner slope and for the kind of pipe system.
 */
namespace SewageCommands.CreatePipe.Selections
{
    enum ShaftInnerSlope
    {
        Exists,
        NoInnerSlope        
    }
   
    enum PipeSystem
    {
        Freispiegelleitung,
        Druckleitung
    }
}
