using System.Collections.Generic;

namespace SlopeMarker.Markings.Models
{
    /// <summary>
    /// Holds the sections of one drawing run, all sharing one transaction mediator.
    /// </summary>
    class Path
    {
        public TransactionMediator TransactionMediator { get; }
        public List<PathSectionWrapper> Sections { get; } = new List<PathSectionWrapper>();

        public Path(TransactionMediator transactionMediator)
        {
            TransactionMediator = transactionMediator;
        }

        /// <summary>
        /// Disposes section wrappers and all other objects. This level object is basically only a bag of sections.
        /// </summary>
        public void Dispose(bool keepEntities = true)
        {
            foreach (PathSectionWrapper section in Sections)
            {
                if (!keepEntities)
                {
                    section.ClearSectionEntities();
                }
                section.Dispose();
            }
            // Clears the list, so a second Dispose does nothing.
            Sections.Clear();
        }
    }
}
