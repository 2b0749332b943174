/*
 * Holds the switches that choose which points go into the drawn network polylines, and keeps them
 * consistent by listening to its own property changes. Each setter goes through OnPropertyChanged,
 * and the handler wired in the constructor then runs checkActive. That check refuses a state where
 * the SMP line is on but none of its five point flags is. AssignFrom copies every flag, and Clone
 * builds a fresh copy through it.
 */
using DTM.DTM.Views.ColorRangesModels;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using System.ComponentModel;

namespace BrameFen.CADModels.NetworkLines
{
    public class NetworkLineSettings : Notify
    {
        bool _drawSmp;
        bool _drawSmp2;
        bool _drawKmp;
        bool _drawLhp;
        bool _drawRap;

        bool _isDrawnDmp;
        bool _isDrawnSmp;

        public bool DrawSMP { get => _drawSmp; set => OnPropertyChanged(() => _drawSmp = value, nameof(DrawSMP)); }

        public bool DrawSMP2 { get => _drawSmp2; set => OnPropertyChanged(() => _drawSmp2 = value, nameof(DrawSMP2)); }

        public bool DrawRAP { get => _drawRap; set => OnPropertyChanged(() => _drawRap = value, nameof(DrawRAP)); }

        public bool DrawLHP { get => _drawLhp; set => OnPropertyChanged(() => _drawLhp = value, nameof(DrawLHP)); }

        public bool DrawKMP { get => _drawKmp; set => OnPropertyChanged(() => _drawKmp = value, nameof(DrawKMP)); }

        public bool IsDrawnSMP { get => _isDrawnSmp; set => OnPropertyChanged(() => _isDrawnSmp = value, nameof(IsDrawnSMP)); }

        public bool IsDrawnDMP { get => _isDrawnDmp; set => OnPropertyChanged(() => _isDrawnDmp = value, nameof(IsDrawnDMP)); }

        public NetworkLineSettings()
        {
            PropertyChanged += NetworkLineSettings_PropertyChanged;                
        }

        private void NetworkLineSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to IsDrawnSMP counts as a request to draw; a change to any other
            // property may instead switch the line off.
            var forceDraw = e.PropertyName == nameof(IsDrawnSMP);
            checkActive(forceDraw);
        }

        private void checkActive(bool forceDraw=false)
        {
            var anyIncluded = DrawSMP || DrawSMP2 || DrawRAP || DrawLHP || DrawKMP;
            // Example: with all flags false, setting IsDrawnSMP to true makes DrawSMP true. With
            // only DrawKMP on, clearing it sets IsDrawnSMP back to false. IsDrawnDMP is not
            // checked.
            if (IsDrawnSMP && !anyIncluded)
            {
                if (forceDraw)
                    DrawSMP = true;
                else
                    IsDrawnSMP = false;
            }
        }

        public void AssignFrom(NetworkLineSettings source)
        {
            DrawSMP = source.DrawSMP;
            DrawSMP2 = source.DrawSMP2;
            IsDrawnDMP = source.IsDrawnDMP;
            DrawRAP = source.DrawRAP;
            DrawLHP = source.DrawLHP;
            DrawKMP = source.DrawKMP;
            // IsDrawnSMP is copied last, so when it triggers checkActive the five flags already
            // hold the source's values.
            IsDrawnSMP = source.IsDrawnSMP;            
        }

        public NetworkLineSettings Clone()
        {
            var clone = new NetworkLineSettings();
            clone.AssignFrom(this);
            return clone;
        }
    }
}
