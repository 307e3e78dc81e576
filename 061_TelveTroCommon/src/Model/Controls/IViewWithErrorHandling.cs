/*
 * A view that can clear its errors and try focusing the first control with an error.
 */
namespace TelveTro.Common.Model.Controls
{
    public interface IViewWithErrorHandling
    {
        void ClearErrors();
        bool SetFocusToFirstControlWithError();
    }
}
