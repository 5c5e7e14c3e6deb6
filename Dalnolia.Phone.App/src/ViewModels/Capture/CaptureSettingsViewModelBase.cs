/*
 * Base view model for capture-settings items. It holds an index and a selection flag that raise
 * change notifications, and an Angle that the subclass computes on each read.
 */
using Caliburn.Micro;

namespace Dalnolia.Phone.App.ViewModels.Capture
{
    public abstract class CaptureSettingsViewModelBase : PropertyChangedBase
    {
        private int index = 0;
        public int Index
        {
            get { return this.index; }
            set
            {
                // An equal value returns early, so no redundant PropertyChanged is raised.
                if (this.index == value) 
                    return;

                this.index = value;
                this.NotifyOfPropertyChange(() => this.Index);
            }
        }

        /// <summary>
        /// RotationStyleSelector uses the result as CompositeTransform.Rotation, so it is in
        /// degrees.
        /// </summary>
        protected abstract double CalculateAngle();

        public double Angle
        {
            get { return this.CalculateAngle(); }
        }

        private bool isSelected = false;
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected == value)
                    return;

                this.isSelected = value;
                this.NotifyOfPropertyChange(() => this.IsSelected);
            }
        }
    }
}
