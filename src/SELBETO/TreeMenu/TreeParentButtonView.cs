/*
 * Overrides the click handler to clear its own fold flag on the first click; later clicks change
 * nothing.
 */
namespace SELBETO.TreeMenu
{

    public class TreeParentButtonView : TreeButtonView
    {
        private bool IsFold = true;

        protected override void RegistButtonEvent()
        {
            if (IsFold)
            {
                IsFold = false;
            }
        }
    }

}
