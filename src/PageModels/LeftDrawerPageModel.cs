/*
 * Page model for the left drawer; Init only calls the base implementation.
 */
using FreshMvvm;

namespace FendaRex.Solmeza.PageModels
{
    public class LeftDrawerPageModel : FreshBasePageModel
    {
        public override void Init(object initData)
        {
            base.Init(initData);
        }
    }
}
