// Stand-in for FreshMvvm: pairs XPageModel with XPage (by name), binds them and runs the model's Init.
using System;
using Xamarin.Forms;

namespace FreshMvvm
{
    public static class FreshPageModelResolver
    {
        public static Page ResolvePageModel<T>(object initData = null) where T : FreshBasePageModel
        {
            Type pageModelType = typeof(T);
            string pageTypeName = pageModelType.FullName.Replace("PageModel", "Page");
            Type pageType = pageModelType.Assembly.GetType(pageTypeName);
            if (pageType == null)
            {
                throw new Exception(pageTypeName + " not found");
            }

            var page = (Page)Activator.CreateInstance(pageType);
            var pageModel = (T)Activator.CreateInstance(pageModelType);

            // Same order as FreshMvvm: events, page, core methods, Init, then the binding context.
            pageModel.WireEvents(page);
            pageModel.CurrentPage = page;
            pageModel.CoreMethods = new PageModelCoreMethods(page, pageModel);
            pageModel.Init(initData);
            page.BindingContext = pageModel;
            return page;
        }
    }
}
