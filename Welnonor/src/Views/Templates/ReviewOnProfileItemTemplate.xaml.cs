namespace Welnonor.Views.Templates
{
    /// <summary>
    /// A review shown on a profile: the reviewed place, the review body and its date.
    /// </summary>
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ReviewOnProfileItemTemplate : Xamarin.Forms.ContentView
    {
        public ReviewOnProfileItemTemplate()
        {
            // Bindings read from the review (PostModel) set as BindingContext.
            this.InitializeComponent();
        }
    }
}
