/*
 * Presents one calculated path section to the view, with its left and right sides and the side its
 * marks were drawn from. Refresh must be called after the section is redrawn, because DrawnFrom is
 * computed from the section's created entities.
 */
using System;
using SlopeMarker.Markings.Models;

namespace SlopeMarker.ViewModels
{
    internal class SectionViewModel : Notify, IDisposable
    {
        /// <summary>
        /// Shifts the zero-based section index by one, so the first section shows as 1.
        /// </summary>
        public int Index => Source.Section.Index + 1;
        public SectionItem Left { get; set; }
        public SectionItem Right { get; set; }
        public string DrawnFrom => Source.CreatedEntities.CalculatedFrom == PathSectionSide.Left ? SourceSideElements.Left.Description : SourceSideElements.Right.Description;
        public PathSectionWrapper Source { get; private set; }

        public SectionViewModel(PathSectionWrapper source)
        {
            this.Source = source;
            Left = new SectionItem(source.Section.Left);
            Right = new SectionItem(source.Section.Right);
            Refresh();
        }

        /// <summary>
        /// Raises a change for DrawnFrom only; the side items read their values live and need no
        /// notification.
        /// </summary>
        public void Refresh()
        {
            OnPropertyChanged(nameof(DrawnFrom));
        }

        #region IDisposable
        public void Dispose()
        {
        }
        #endregion
    }
}
