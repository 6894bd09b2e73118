namespace DaltaLio.Controls.Buttons
{
    /// <summary>
    /// The round form of CustomCheckboxView, for single choices.
    /// </summary>
    public class CustomRadioButtonView : CustomCheckboxView
    {
        public CustomRadioButtonView() : base(10)
        {
        }
    }
}
