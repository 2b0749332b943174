/*
 * Colors the entities created for the selected section red, then restores their color when the
 * selection or the HighlightSelected switch changes. Each update runs in one transaction. The
 * previous highlight is restored first, and the new section is recolored only if highlighting is
 * on. The saved color and saved section are state shared by CreateOrUpdate and ClearAll.
 */
using System.ComponentModel;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.ViewModels
{
    internal class SelectedSectionHighlight
    {
        private SlopeViewModel model;
        /// <summary>
        /// Null means no highlight is active. It is taken from the first entity highlighted, and
        /// ClearAll writes this one color back to every entity of originalSection.
        /// </summary>
        private Color originalColor;
        private SectionViewModel originalSection;
        private readonly Color highlightColor = Color.FromColor(System.Drawing.Color.Red);
        private readonly Document doc;

        public SelectedSectionHighlight(SlopeViewModel model, Document doc)
        {
            this.model = model;
            this.doc = doc;
            model.PropertyChanged += Model_PropertyChanged;
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(model.HighlightSelected)) CreateOrUpdate(model.SelectedSection);

            if (e.PropertyName == nameof(SlopeViewModel.SelectedSection)) UpdateCurrent();
        }

        public void Update(SectionViewModel m = null)
        {
            CreateOrUpdate(m);
        }

        public void UpdateCurrent()
        {
            CreateOrUpdate(model.SelectedSection);
        }

        private void CreateOrUpdate(SectionViewModel m)
        {
            using (var tw = doc.StartTransaction())
            {
                ClearAll(tw);
                // Because restoring comes before this check, a null section or turning
                // highlighting off just removes the current highlight.
                if (m == null || !model.HighlightSelected) return;

                var ids = m.Source.CreatedEntities.ObjectsIds;
                foreach (var id in ids)
                {
                    var entity = tw.GetObjectWrite<Entity>(id);
                    // Only the first entity sets the saved state, and later entities of the same
                    // section are recolored without being recorded.
                    if (originalColor == null)
                    {
                        originalColor = entity.Color;
                        originalSection = m;
                    }

                    entity.Color = highlightColor;
                }
            }
        }

        public void ClearAll()
        {
            using (var tw = doc.StartTransaction())
            {
                ClearAll(tw);
            }
        }

        /// <summary>
        /// Works inside the caller's transaction, so CreateOrUpdate can restore and re-highlight in
        /// one transaction. The null-conditional chain tolerates a section whose source or entity
        /// list is missing, and the saved state is reset either way.
        /// </summary>
        public void ClearAll(TransactionWrapper tw)
        {
            if (originalSection != null)
            {
                var ids = originalSection.Source?.CreatedEntities?.ObjectsIds;
                if (ids != null)
                    foreach (var id in ids)
                        tw.GetObjectWrite<Entity>(id).Color = originalColor;
                originalColor = null;
                originalSection = null;
            }
        }
    }
}
