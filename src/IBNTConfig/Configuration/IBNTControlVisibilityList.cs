using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace FenteVo.IBNTConfig.Configuration
{
    public class IBNTControlVisibilityList : List<Control>
    {

        /// <summary>
        /// Get visibility propertie of all included controls
        /// </summary>
        /// <returns>Propertie of inherited control</returns>
        private Visibility FControlVisibility;


        public Visibility ControlVisibility
        {
            get { return FControlVisibility; }
            // Only a change of value reaches the controls. InitVisibility applies the value even
            // when it is unchanged.
            set
            {
                if (FControlVisibility != value)
                    InitVisibility(value);
            }
        }

        public void InitVisibility(Visibility AVisibility)
        {
            FControlVisibility = AVisibility;

            SetControlVisibility(AVisibility);
        }

        public IBNTControlVisibilityList()
            : base()
        {
            InitVisibility(Visibility.Visible);
        }

        /// <summary>
        /// Set visibility to all controls in list
        /// </summary>
        /// <param name="AVis">visibility state</param>
        private void SetControlVisibility(Visibility AVis)
        {
            foreach (Control ctrl in this)
            {
                // A TabItem asked to hide is collapsed, so its header does not keep its space in
                // the tab strip.
                if (ctrl is TabItem && AVis == Visibility.Hidden)
                {
                    ctrl.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ctrl.Visibility = AVis;
                }
            }
        }
           
        /// <summary>
        /// Adds to the list control for vizibility control
        /// </summary>
        /// <param name="ctrls">Simple value</param>
        public void AddControls(params Control[] ctrls)
        {
            // Each added control takes the list's current visibility straight away, a hidden
            // TabItem collapsed as in SetControlVisibility.
            foreach (Control ctrl in ctrls)
            {
                    Add(ctrl);
                    ctrl.Visibility = (ctrl is TabItem && ControlVisibility == Visibility.Hidden) ? Visibility.Collapsed : ControlVisibility;
            }
        }

    }
}
