/*
 * Blazor component that, placed inside an EditForm, keeps its own ValidationMessageStore on the
 * cascaded EditContext so that code can attach externally found errors to form fields.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Pelrifen.UI.Web.Utils;

/// <summary>
/// Shows errors that the page found itself (or the API returned) beside the fields of the enclosing EditForm.
/// </summary>
public class CustomValidation : ComponentBase
{
    private ValidationMessageStore? messageStore;

    [CascadingParameter]
    private EditContext? CurrentEditContext { get; set; }

    protected override void OnInitialized()
    {
        if (CurrentEditContext is null)
            return;

        messageStore = new ValidationMessageStore(CurrentEditContext);
        // Every message is wiped when full validation starts, and a field's messages are wiped
        // when that field is edited, so a corrected field loses its error.
        CurrentEditContext.OnValidationRequested += (s, e) => messageStore.Clear();
        CurrentEditContext.OnFieldChanged += (s, e) => messageStore.Clear(e.FieldIdentifier);
    }

    public void DisplayErrors(Dictionary<string, List<string>> errors)
    {
        if (CurrentEditContext is null)
            return;

        // Each key is matched as a property name on the form's model, and its messages attach to
        // that field.
        foreach (var err in errors)
            messageStore?.Add(CurrentEditContext.Field(err.Key), err.Value);

        CurrentEditContext.NotifyValidationStateChanged();
    }

    public void ClearErrors()
    {
        messageStore?.Clear();
        CurrentEditContext?.NotifyValidationStateChanged();
    }
}
