/*
 * Rotates the title bar through three image pairs on a repeating timer. The constructor loads
 * three storyboards from AnimationTitleBar's resources and starts a System.Threading.Timer. Each
 * tick is passed to BootstrapperDispatcher, because the timer runs its callback on a thread-pool
 * thread. The dispatched work shows the pair for the current index, restarts the matching
 * storyboard, and then moves the index on, wrapping back to TitleBasic after TitleMep.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using static Setup.Bootstrapper.CadkonPlusBA;

namespace Setup.Bootstrapper
{
    public partial class ProductTitleBar : UserControl
    {

        private enum TitleBarIndex
        {
            TitleBasic,
            TitleArch,
            TitleMep
        }

        /// <summary>
        /// Holds the pair to show on the next tick, not the one on screen now.
        /// </summary>
        private TitleBarIndex actualTitleBarIndex;

        /// <summary>
        /// Oggetti per animare le tre fasi di comparsa delle singole barre titolo
        /// </summary>
        System.Windows.Media.Animation.Storyboard sbBasicArch, sbArchMep, sbMepBasic;

        /// <summary>
        /// Kept in a field so the timer stays referenced while it runs.
        /// </summary>
        private System.Threading.Timer actionTimer;


        public ProductTitleBar()
        {
            this.InitializeComponent();

            actualTitleBarIndex = TitleBarIndex.TitleBasic;

            // The as cast gives null if a resource is not a Storyboard, and SetNewAnimateTitleBar
            // then does nothing.
            sbBasicArch = AnimationTitleBar.FindResource("Animation_BasicToArch") as Storyboard;
            sbArchMep = AnimationTitleBar.FindResource("Animation_ArchToMep") as Storyboard;
            sbMepBasic = AnimationTitleBar.FindResource("Animation_MepToBasic") as Storyboard;

            StartTimeChangeTitleBar();            
        }

        public void StartTimeChangeTitleBar()
        {
            actionTimer = new System.Threading.Timer(new TimerCallback(onTimeChangeTitleBar));
            // The same value is used for the first delay and for the period, so the first swap
            // waits one full interval.
            actionTimer.Change(InstallDefine.timeChangeTitleBar, InstallDefine.timeChangeTitleBar);
        }



        /// <summary>
        /// Gestione del timer
        /// </summary>
        /// <param name="state"></param>
        private void onTimeChangeTitleBar(object state)
        {
            BootstrapperDispatcher.Invoke(new Action(delegate
                {
                    //faccio lo scambio di immagini sul titleBar
                    SetNewAnimateTitleBar();

                    // This is enum arithmetic. For example, TitleMep (2) plus 1 gives 3, which is
                    // greater than TitleMep, so the index resets to TitleBasic (0). The index
                    // still advances when the storyboards are missing.
                    actualTitleBarIndex = actualTitleBarIndex + 1;
                    if (actualTitleBarIndex > TitleBarIndex.TitleMep)
                        actualTitleBarIndex = TitleBarIndex.TitleBasic;

                }));

        }


        /// <summary>
        /// Imposta l'immagine corretta e avvia l'animazione opportuna sul titleBar
        /// </summary>
        private void SetNewAnimateTitleBar()
        {

            // All three storyboards must be loaded, otherwise the tick changes nothing.
            if (sbBasicArch == null || sbArchMep == null || sbMepBasic == null)
                return;

            switch (actualTitleBarIndex)
            {
                case TitleBarIndex.TitleBasic:
                    // Stop comes before Begin, so each tick restarts the storyboard from its
                    // beginning.
                    sbBasicArch.Stop();
                    MovingImageA1.Visibility = Visibility.Visible;
                    MovingImageA2.Visibility = Visibility.Visible;

                    // Only one pair is visible at a time. Each case shows its own pair and hides
                    // the other four images.
                    MovingImageB1.Visibility = Visibility.Hidden;
                    MovingImageB2.Visibility = Visibility.Hidden;
                    MovingImageC1.Visibility = Visibility.Hidden;
                    MovingImageC2.Visibility = Visibility.Hidden;

                    sbBasicArch.Begin();
                    break;

                case TitleBarIndex.TitleArch:
                    sbArchMep.Stop();
                    MovingImageB1.Visibility = Visibility.Visible;
                    MovingImageB2.Visibility = Visibility.Visible;

                    MovingImageA1.Visibility = Visibility.Hidden;
                    MovingImageA2.Visibility = Visibility.Hidden;
                    MovingImageC1.Visibility = Visibility.Hidden;
                    MovingImageC2.Visibility = Visibility.Hidden;
                    
                    sbArchMep.Begin();
                    break;

                case TitleBarIndex.TitleMep:
                    sbMepBasic.Stop();
                    MovingImageC1.Visibility = Visibility.Visible;
                    MovingImageC2.Visibility = Visibility.Visible;

                    MovingImageA1.Visibility = Visibility.Hidden;
                    MovingImageA2.Visibility = Visibility.Hidden;
                    MovingImageB1.Visibility = Visibility.Hidden;
                    MovingImageB2.Visibility = Visibility.Hidden;


                    sbMepBasic.Begin();
                    break;
            }

        }
      
    }
}
