/*
 * Chooses which quadrant a generated spiral is mirrored into; Q1 leaves it unmirrored.
 */
namespace FileConverter.Clothoide
{
    enum Quadrant
    {
        Q1 = 1, Q2 = 2, Q3 = 3, Q4 = 4,
    }
}
