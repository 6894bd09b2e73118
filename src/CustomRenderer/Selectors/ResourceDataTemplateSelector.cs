/*
 * Picks the folder or file template for each resource item in a templated list, based only on the
 * item's IsFile flag.
 */
using DaltaLio.Models.General.Resources;
using Xamarin.Forms;

namespace DaltaLio.CustomRenderer.Selectors
{
    public class ResourceDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FolderTemplate { get; set; }
        public DataTemplate FileTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The direct cast throws when an item is not a ResourceModel, and a null item fails
            // when IsFile is read.
            var resourceItem = (ResourceModel)item;

            if (!resourceItem.IsFile)
            {
                return FolderTemplate;
            }
            else
            {
                return FileTemplate;
            }
        }
    }
}
