/*
 * Base for the section converters. It copies the start and end points, directions, length and
 * stations shared by every section type between LandXML and DA40 models. Subclasses call the
 * matching Fill method first, then set their type-specific fields.
 */
using FileConverter.Axis.Models;
using FileConverter.Models.DA40;

namespace FileConverter.Services.Converters.DA40.SectionConverters.Core
{
    internal class ConverterBase
    {
        protected static void FillDA40(LandXMLSection source, DA40Section section)
        {
            section.StartPoint = source.StartPoint;
            section.EndPoint = source.EndPoint;
            section.StartDirection = source.StartDirection;
            section.EndDirection = source.EndDirection;
            section.Length = source.Length;
            section.StartStation = source.StationStart;
            section.EndStation = source.StationEnd;
        }

        /// <summary>
        /// Mirror of FillDA40. The station property names differ between the two models
        /// (StationStart versus StartStation) and are mapped here.
        /// </summary>
        protected static void FillLandXML(DA40Section source, LandXMLSection section)
        {
            section.StartPoint = source.StartPoint;
            section.EndPoint = source.EndPoint;
            section.StartDirection = source.StartDirection;
            section.EndDirection = source.EndDirection;
            section.Length = source.Length;
            section.StationStart = source.StartStation;
            section.StationEnd = source.EndStation;
        }
    }
}
