/*
 * Renders the login page from a hand-built render tree and signs the user in. BuildRenderTree
 * draws the progress bar, logo, an EditForm whose body comes from BuildFormContent, a
 * forgot-password button and the footer, and the form fields write straight into the shared
 * loginDto. A valid submit runs BtEntrarClick. It locks the fields and shows the progress bar
 * through the formAtivo and progressBar flags, then posts loginDto through IAccountApiService. On
 * success it passes the token to AuthorizeProvider and goes to the root page; otherwise it shows a
 * toast. The flags are reset in every outcome so the form can be used again.
 */
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Providers;
using Pelrifen.UI.Web.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using System.Linq.Expressions;

namespace Pelrifen.UI.Web.Pages.Account
{
    [Layout(typeof(AccountLayout))]
    [Route("/Account")]
    [Route("/Account/Login")]
    public class Login : ComponentBase
    {
        [Inject] IAccountApiService _accountApiService { get; set; }
        [Inject] NotificationAppService _notificationAppService { get; set; }
        [Inject] AuthorizeProvider _authProvider { get; set; }
        [Inject] NavigationManager _navigation { get; set; }

        /// <summary>
        /// Read only during rendering: progressBar feeds the ProgressBar's Exibir parameter and
        /// formAtivo feeds Enabled on both text boxes, so changes show up on the next render.
        /// </summary>
        private bool progressBar = false;
        private bool formAtivo = true;

        /// <summary>
        /// A single model instance is bound to the form and sent to the API. DeviceCode is set only
        /// here and no field edits it, so every login sends this value.
        /// </summary>
        private LoginDTO loginDto = new LoginDTO() { DeviceCode = 1 };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each builder call has a constant, increasing sequence number that Blazor's diff uses
            // to match frames between renders, so new calls need their own literal numbers within
            // the method.
            builder.OpenComponent<ProgressBar>(0);
            builder.AddComponentParameter(1, "Exibir", progressBar);
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\n\n");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container");
            builder.AddAttribute(5, "align", "center");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-sm-12 col-md-8 col-lg-6 col-xl-4");
            builder.AddMarkupContent(8, "<div class=\"mt-3 mb-2\"><img src=\"img/logo96.png\" width=\"88\" height=\"88\"></div>\n\n        ");
            builder.AddMarkupContent(9, "<div class=\"mb-3\"><div class=\"fs-6 text-muted\">Bem-vindo!</div>\n            <div class=\"fs-6 text-muted\">Entre com sua conta corporativa</div></div>\n\n        ");

            // OnValidSubmit fires only after the DataAnnotationsValidator in the form body finds
            // loginDto valid.
            builder.OpenComponent<EditForm>(10);
            builder.AddComponentParameter(11, "Model", loginDto);
            builder.AddComponentParameter(12, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(BtEntrarClick)));
            // The form body ignores the EditContext argument and always renders BuildFormContent,
            // whose sequence numbers restart at 0 because it is a separate fragment.
            builder.AddAttribute(13, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.AddMarkupContent(14, "\n\n        ");

            builder.OpenComponent<SfButton>(15);
            builder.AddComponentParameter(16, "CssClass", "e-flat e-small");
            // Navigates client-side to the forgot-password route without forcing a reload or
            // replacing the history entry.
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Account/Forgot", false, false)));
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Esqueci Minha Senha")));
            builder.CloseComponent();
            builder.AddMarkupContent(19, "\n\n        ");
            builder.AddMarkupContent(20, "<div class=\"mt-3\"><img src=\"img/logo-vr.png\"></div>");
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(21, "\n\n<div class=\"banner\"></div>\n\n");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "footer");
            builder.OpenComponent<DataFooter>(24);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the form body: email and password boxes, the keep-signed-in checkbox and the
        /// submit button, with each input two-way bound to loginDto.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\n\n            ");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class");
            builder.AddAttribute(4, "style", "text-align:start");
            builder.OpenComponent<SfTextBox>(5);
            builder.AddComponentParameter(6, "Enabled", formAtivo);
            builder.AddComponentParameter(7, "Placeholder", "Login");
            builder.AddComponentParameter(8, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            builder.AddComponentParameter(9, "Type", Syncfusion.Blazor.Inputs.InputType.Email);
            builder.AddComponentParameter(10, "Value", loginDto.Email);
            // ValueChanged writes the typed email back into loginDto, and ValueExpression tells
            // the form which model field this box edits so that validation can track it.
            builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => loginDto.Email = value));
            builder.AddComponentParameter(12, "ValueExpression", (Expression<Func<string>>)(() => loginDto.Email));
            builder.CloseComponent();
            builder.AddMarkupContent(13, "\n                ");
            // Shows validation errors for the Email field only, matched through the same
            // expression.
            builder.OpenComponent<ValidationMessage<string>>(14);
            builder.AddComponentParameter(15, "For", (Expression<Func<string>>)(() => loginDto.Email));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(16, "\n            ");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "mb-3");
            builder.AddAttribute(19, "style", "text-align:start");
            builder.OpenComponent<SfTextBox>(20);
            builder.AddComponentParameter(21, "Enabled", formAtivo);
            builder.AddComponentParameter(22, "Placeholder", "Senha");
            builder.AddComponentParameter(23, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            // Masks the typed text; otherwise this block mirrors the email block, bound to
            // loginDto.Password.
            builder.AddComponentParameter(24, "Type", Syncfusion.Blazor.Inputs.InputType.Password);
            builder.AddComponentParameter(25, "Value", loginDto.Password);
            builder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => loginDto.Password = value));
            builder.AddComponentParameter(27, "ValueExpression", (Expression<Func<string>>)(() => loginDto.Password));
            builder.CloseComponent();
            builder.AddMarkupContent(28, "\n                ");
            builder.OpenComponent<ValidationMessage<string>>(29);
            builder.AddComponentParameter(30, "For", (Expression<Func<string>>)(() => loginDto.Password));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(31, "\n            ");

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "mb-3");
            // The checkbox state goes to ManterLogado, which BtEntrarClick passes to the auth
            // provider with the token.
            builder.OpenComponent<SfCheckBox<bool>>(34);
            builder.AddComponentParameter(35, "Label", "Manter a sessão iniciada?");
            builder.AddComponentParameter(36, "LabelPosition", Syncfusion.Blazor.Buttons.LabelPosition.After);
            builder.AddComponentParameter(37, "Checked", loginDto.ManterLogado);
            builder.AddComponentParameter(38, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => loginDto.ManterLogado = value));
            builder.AddComponentParameter(39, "CheckedExpression", (Expression<Func<bool>>)(() => loginDto.ManterLogado));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(40, "           \n\n            ");

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "mt-3 mb-3");
            builder.OpenComponent<SfButton>(43);
            // A submit button, so clicking it submits the EditForm and runs validation instead of
            // calling BtEntrarClick directly.
            builder.AddComponentParameter(44, "type", "submit");
            builder.AddComponentParameter(45, "IsPrimary", true);
            builder.AddComponentParameter(46, "CssClass", "text-white w-100");
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(content => content.AddContent(0, "ENTRAR")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The EventCallback awaits this task, so Blazor renders once when the method first yields
        /// at the API call and again after it finishes.
        /// </summary>
        public async Task BtEntrarClick()
        {
            try
            {
                // Set before the first await so that the render during the request shows the
                // fields disabled and the progress bar visible.
                formAtivo = false;
                progressBar = true;

                // The shown AccountApiService reports failures through IsSuccess rather than
                // throwing, so the catch below handles exceptions raised elsewhere in this block,
                // such as from the auth provider.
                var reponse = await _accountApiService.PostAsync(loginDto);

                if (reponse.IsSuccess)
                {
                    var output = reponse.Value;

                    // The ! only suppresses nullable analysis; a success response with a null
                    // Value would still reach Login.
                    await _authProvider.Login(output!, loginDto.ManterLogado);

                    _navigation.NavigateTo("/", false, false);
                }
                else
                {
                    // A failed login shows the API's message as a warning toast and leaves the
                    // entered values in place for another attempt.
                    _notificationAppService.ShowToast("Atenção", reponse.Message, Domain.Enums.EToastLevel.Warning);
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors show a danger toast with the message, the inner exception and
                // this handler's name, joined with HTML line breaks.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> {nameof(BtEntrarClick)}", Domain.Enums.EToastLevel.Danger);
            }
            finally
            {
                // Runs in every outcome, so the render after the handler finishes shows the fields
                // enabled again and the progress bar hidden.
                formAtivo = true;
                progressBar = false;
            }
        }
    }
}
