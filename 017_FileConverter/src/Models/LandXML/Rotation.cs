/*
 * Sense of rotation, with fixed numeric values 0 for clockwise and 1 for counterclockwise.
 */
namespace FileConverter.Models.LandXML
{
    enum Rotation
    {
        Clockwise = 0,
        CounterClockwise = 1,
    }
}
