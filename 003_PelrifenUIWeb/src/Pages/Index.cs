/*
 * Renders the home page as a role-aware launch menu, built twice: a Bootstrap navbar with
 * dropdowns for large screens and a Syncfusion SfMenu for smaller ones. Both layouts show the same
 * groups in the same order: Real-Time, Controladoria, Analytics, Apuração de Resultado and
 * Configurações. An AuthorizeView wraps each gated group and chooses between the full entries for
 * users in the listed roles and a greyed or reduced version for everyone else. The component holds
 * no state and takes no parameters, so its output depends only on the user's roles. A background
 * layer and a footer with the AppVersion component follow both menus.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace Pelrifen.UI.Web.Pages;

/// <summary>
/// Marks the whole page as needing an authorized user under the attribute's default policy. The
/// finer, role-specific choices are made per menu group by the AuthorizeView components below.
/// </summary>
[Authorize]
[Route("/")]
public class Index : ComponentBase
{
    /// <summary>
    /// Builds the page as one flat sequence of frames. Each OpenElement or OpenComponent must be
    /// matched by a later CloseElement or CloseComponent in strict nesting order. Attributes and
    /// parameters for a frame must be added right after it opens, before any child content. The
    /// first integer of each call is a sequence number the renderer uses to match frames between
    /// renders. The values run from 0 to 284, each used once and rising in source order, including
    /// those inside the nested lambdas. New frames need numbers that keep that order.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Desktop layout. Bootstrap's d-none hides it by default and d-lg-block shows it from the
        // lg breakpoint up. This is the exact complement of the d-lg-none wrapper of the mobile
        // menu further down, so at any width only one menu is visible. Both menus are still
        // rendered into the DOM and both run their role checks.
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "container-fluid d-none d-lg-block menu-app");
        __builder.OpenElement(2, "nav");
        __builder.AddAttribute(3, "class", "navbar navbar-expand-lg navbar-light bg-light");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "container");
        __builder.OpenElement(6, "div");
        // Inside a navbar-expand-lg navbar, the navbar-collapse container is shown expanded from
        // lg upward. That is the only range in which this wrapper is visible, so these items
        // appear without any toggle button.
        __builder.AddAttribute(7, "class", "collapse navbar-collapse justify-content-center");
        __builder.AddAttribute(8, "id", "main_nav");
        // Holds the top-level entries. The role blocks append their list items here in order: two
        // items from the first block, then one each for Analytics, Apuração and Configurações.
        __builder.OpenElement(9, "ul");
        __builder.AddAttribute(10, "class", "navbar-nav justify-content-center");
        // First role gate. AuthorizeView renders its Authorized fragment when the user passes the
        // Roles check and its NotAuthorized fragment otherwise, so exactly one of the two branches
        // below appears. The same roles also guard the Apuração block and part of Configurações,
        // but each AuthorizeView is evaluated on its own.
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(11);
        // A comma-separated list where any one role is enough: a user in either Controller or
        // PlatForm gets the full entries. The names must match the role names the application
        // assigns, exactly as written here.
        __builder.AddComponentParameter(12, "Roles", "Controller, PlatForm");
        // Authorized branch. It receives the AuthenticationState as context and emits two static
        // list items: a direct link and a dropdown.
        __builder.AddAttribute(13, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
// Real-Time is a plain in-app link with no submenu and uses the coloured icon variant.
__builder2.AddMarkupContent(14, "<li class=\"nav-item\"><a class=\"nav-link menu-app-item\" href=\"/RealTime\"><img src=\"img/menuRealTime-Color-48x48.png\" alt=\"Real-Time\"><p>Real-Time</p></a></li>\n                            ");
// Controladoria dropdown. The parent anchor only opens the menu through data-bs-toggle. The six
// child links use the same routes, in the same order, as the mobile Controladoria submenu further
// down, so adding or moving an entry means editing both places.
__builder2.AddMarkupContent(15, "<li class=\"nav-item dropdown\"><a class=\"nav-link menu-app-item\" href=\"/\" data-bs-toggle=\"dropdown\"><img src=\"img/menuControladoria-Color-48x48.png\" alt=\"Controladoria\"><p>Controladoria</p></a>\n                                <ul class=\"dropdown-menu fade-up\"><li><a class=\"dropdown-item i-menu-orcamento\" href=\"/Orcamento\"> Orçamento <small>(Planejamento Estratégico)</small></a></li>\n                                    <li><a class=\"dropdown-item i-menu-mt-comercial\" href=\"/Monitoramento/Comercial\"> Monitoramento Comercial </a></li>\n                                    <li><a class=\"dropdown-item i-menu-limitecompra\" href=\"/Monitoramento/LimiteCompra\"> Limite de Compras </a></li>\n                                    <li><a class=\"dropdown-item i-menu-flutuacaolimite\" href=\"/Monitoramento/LimiteCompra/Flutuacao\"> Flutuação do Limite de Compras </a></li>\n                                    <li><a class=\"dropdown-item i-menu-mt-financeiro\" href=\"/Monitoramento/Financeiro\"> Monitoramento Financeiro </a></li>\n                                    <li><a class=\"dropdown-item i-menu-metricas\" href=\"/Monitoramento/Metrica\"> Métricas </a></li></ul></li>");
        })));
        // Fallback for users outside Controller and PlatForm. The same two entries appear, but
        // with the Mono icon at 0.6 opacity and grey captions. Each opens an external upgrade page
        // in a new tab instead of an in-app route.
        __builder.AddAttribute(16, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
__builder2.AddMarkupContent(17, "<li class=\"nav-item\"><a class=\"nav-link menu-app-item\" title=\"Faça Upgrade\" href=\"https://vendor.example/controladoria-e-bi/\" target=\"_blank\"><img src=\"img/menuRealTime-Mono-48x48.png\" alt=\"Real-Time\" style=\"opacity:0.6\">\n                                    <p style=\"color:#cdced3\">Real-Time</p></a></li>\n                            ");
// This placeholder keeps the nav-item dropdown class but has no data-bs-toggle and no child ul. It
// therefore acts as an ordinary link, with no submenu.
__builder2.AddMarkupContent(18, "<li class=\"nav-item dropdown\"><a class=\"nav-link menu-app-item\" title=\"Faça Upgrade\" href=\"https://vendor.example/controladoria-e-bi/\" target=\"_blank\"><img src=\"img/menuControladoria-Mono-48x48.png\" alt=\"Controladoria\" style=\"opacity:0.6\">\n                                    <p style=\"color:#cdced3\">Controladoria</p></a></li>");
        })));
        // Closes the first AuthorizeView. Both fragments had to be attached before this point,
        // because a component's parameters are read from the frames between its open and close.
        __builder.CloseComponent();
        // Whitespace text between role blocks. These markup frames contain no elements and only
        // keep the spacing text nodes between list items.
        __builder.AddMarkupContent(19, "\n                    ");
        // Second role gate, for Analytics, with the roles Analytics or PlatForm. A user who has
        // only Controller sees Controladoria and Apuração in colour but Analytics greyed out. A
        // PlatForm user passes every gate on the page.
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(20);
        __builder.AddComponentParameter(21, "Roles", "Analytics, PlatForm");
        __builder.AddAttribute(22, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
// Six dashboard links under /Analytics/Dashboard, each matched one-for-one by the mobile Analytics
// submenu.
__builder2.AddMarkupContent(23, "<li class=\"nav-item dropdown\"><a class=\"nav-link menu-app-item\" href=\"/\" data-bs-toggle=\"dropdown\"><img src=\"img/menuAnalytics-Color-48x48.png\" alt=\"Analytics\"><p>Analytics</p></a>\n                                <ul class=\"dropdown-menu fade-up\"><li><a class=\"dropdown-item i-menu-an-loja\" href=\"/Analytics/Dashboard/Loja\"> Análise por Loja</a></li>\n                                    <li><a class=\"dropdown-item i-menu-an-merca\" href=\"/Analytics/Dashboard/Mercadologico\"> Análise por Mercadológico</a></li>\n                                    <li><a class=\"dropdown-item i-menu-an-produto\" href=\"/Analytics/Dashboard/Produto\"> Análise por Produtos</a></li>\n                                    <li><a class=\"dropdown-item i-menu-an-compra\" href=\"/Analytics/Dashboard/Compra\"> Análise de Compras</a></li>\n                                    <li><a class=\"dropdown-item i-menu-an-fornecedor\" href=\"/Analytics/Dashboard/Fornecedor\"> Análise de Fornecedores</a></li>\n                                    <li><a class=\"dropdown-item i-menu-an-perda-quebra\" href=\"/Analytics/Dashboard/EstoquePerda\"> Análise de Estoque Perda/Quebra</a></li></ul></li>");
        })));
        // Fallback for users outside Analytics and PlatForm: a single greyed entry with no
        // dropdown.
        __builder.AddAttribute(24, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
// This upgrade link adds an #analytics fragment, unlike the other fallbacks, which open the
// external page at its top.
__builder2.AddMarkupContent(25, "<li class=\"nav-item dropdown\"><a class=\"nav-link menu-app-item\" title=\"Faça Upgrade\" href=\"https://vendor.example/controladoria-e-bi/#analytics\" target=\"_blank\"><img src=\"img/menuAnalytics-Mono-48x48.png\" alt=\"Analytics\" style=\"opacity:0.6\">\n                                    <p style=\"color:#cdced3\">Analytics</p></a></li>");
        })));
        __builder.CloseComponent();
        __builder.AddMarkupContent(26, "       \n                    ");
        // Third gate, using the Controller/PlatForm roles again, for Apuração de Resultado. It is
        // a separate AuthorizeView from the first because the Analytics block has to sit between
        // them in the menu order.
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(27);
        __builder.AddComponentParameter(28, "Roles", "Controller, PlatForm");
        __builder.AddAttribute(29, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
// Data entry, four demonstrativo views and the dashboard, in the same order as the mobile Apuração
// submenu.
__builder2.AddMarkupContent(30, "<li class=\"nav-item dropdown\"><a class=\"nav-link menu-app-item\" href=\"/\" data-bs-toggle=\"dropdown\"><img src=\"img/menuResultado-Color-48x48.png\" alt=\"Apuração de Resultado\"><p>Apuração de Resultado</p></a>\n                                <ul class=\"dropdown-menu fade-up\"><li><a class=\"dropdown-item i-menu-entradadado\" href=\"/EntradaDado\"> Entrada de Dados</a></li>\n                                    <li><a class=\"dropdown-item i-menu-av-gerencial\" href=\"/Demonstrativo/Gerencial\"> Demonstrativo Gerencial</a></li>\n                                    <li><a class=\"dropdown-item i-menu-av-financeiro\" href=\"/Demonstrativo/Financeiro\"> Demonstrativo Financeiro</a></li>\n                                    <li><a class=\"dropdown-item i-menu-ah-gerencial\" href=\"/Demonstrativo/Horizontal/Gerencial\"> Demonstrativo Horizontal Gerencial</a></li>\n                                    <li><a class=\"dropdown-item i-menu-ah-financeiro\" href=\"/Demonstrativo/Horizontal/Financeiro\"> Demonstrativo Horizontal Financeiro</a></li>\n                                    <li><a class=\"dropdown-item i-menu-dashboard\" href=\"/Dashboard\"> Dashboard</a></li></ul></li>");
        })));
        __builder.AddAttribute(31, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
// Greyed placeholder with the Mono icon, pointing to the same external upgrade page as the first
// block.
__builder2.AddMarkupContent(32, "<li class=\"nav-item dropdown\"><a class=\"nav-link menu-app-item\" title=\"Faça Upgrade\" href=\"https://vendor.example/controladoria-e-bi/\" target=\"_blank\"><img src=\"img/menuResultado-Mono-48x48.png\" alt=\"Apuração de Resultado\" style=\"opacity:0.6\">\n                                    <p style=\"color:#cdced3\">Apuração de Resultado</p></a></li>");
        })));
        __builder.CloseComponent();
        __builder.AddMarkupContent(33, "       \n                    ");
        // Configurações is not wrapped in any AuthorizeView. Every user who reaches the page gets
        // this dropdown, and only some of its entries are gated inside it.
        __builder.OpenElement(34, "li");
        __builder.AddAttribute(35, "class", "nav-item dropdown");
        // The parent anchor only toggles the submenu built in the ul opened next. Unlike the other
        // groups, it shows the coloured icon to all users.
        __builder.AddMarkupContent(36, "<a class=\"nav-link menu-app-item\" href=\"/\" data-bs-toggle=\"dropdown\"><img src=\"img/menuConfig-Color-48x48.png\" alt=\"Configurações\"><p>Configurações </p></a>\n                        ");
        __builder.OpenElement(37, "ul");
        __builder.AddAttribute(38, "class", "dropdown-menu fade-up");
        // Lojas is always listed first, whatever the user's roles.
        __builder.AddMarkupContent(39, "<li><a class=\"dropdown-item i-menu i-menu-cf-lojas\" href=\"/Loja\"> Lojas</a></li>\n                            ");
        // Nested gate with no NotAuthorized fragment, so AuthorizeView renders nothing for users
        // outside Controller and PlatForm. Their list goes straight from Lojas to Mercadológicos.
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(40);
        __builder.AddComponentParameter(41, "Roles", "Controller, PlatForm");
        __builder.AddAttribute(42, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
// Account groups, chart of accounts and dashboard configuration are the role-restricted
// configuration entries. The mobile menu keeps the same split: its NotAuthorized branch lists
// every entry except these three.
__builder2.AddMarkupContent(43, "<li><a class=\"dropdown-item i-menu-cf-grupoconta\" href=\"/GrupoConta\"> Grupo de Contas</a></li>                            \n                                    ");
__builder2.AddMarkupContent(44, "<li><a class=\"dropdown-item i-menu-cf-planoconta\" href=\"/PlanoConta\"> Plano de Contas</a></li>\n                                    ");
__builder2.AddMarkupContent(45, "<li><a class=\"dropdown-item i-menu-cf-dashboard\" href=\"/Dashboard/Configuracao\"> Config. Dashboard</a></li>");
        })));
        __builder.CloseComponent();
        __builder.AddMarkupContent(46, "\n                            ");
        // The remaining five entries are shown to every user and come after the gated ones.
        __builder.AddMarkupContent(47, "<li><a class=\"dropdown-item i-menu-cf-mercadologico\" href=\"/Mercadologico\"> Mercadológicos</a></li>\n                            ");
        __builder.AddMarkupContent(48, "<li><a class=\"dropdown-item i-menu-cf-indicador\" href=\"/Indicadores\"> Indicadores</a></li>\n                            ");
        __builder.AddMarkupContent(49, "<li><a class=\"dropdown-item i-menu-cf-parametros\" href=\"/Setting\"> Parâmetros</a></li>\n                            ");
        __builder.AddMarkupContent(50, "<li><a class=\"dropdown-item i-menu-cf-usuarios\" href=\"/Usuario\"> Usuários e Permissões</a></li>                            \n                            ");
        __builder.AddMarkupContent(51, "<li><a class=\"dropdown-item i-menu-cf-log\" href=\"/TimeLog\"> Log Transações</a></li>");
        // Unwinds the seven open elements, innermost first: the submenu ul, the Configurações li,
        // the navbar ul, the collapse div, the container div, the nav and finally the desktop
        // wrapper div. Any open added or removed above needs a matching change here. Otherwise the
        // mobile menu would end up nested inside the desktop markup.
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        // Blank lines that separate the desktop and mobile layouts in the output.
        __builder.AddMarkupContent(52, "\n\n");
        // Mobile layout, shown only below the lg breakpoint. It repeats the same groups and routes
        // using Syncfusion menu components instead of Bootstrap markup, so the two trees have to
        // be kept in step by hand.
        __builder.OpenElement(53, "div");
        __builder.AddAttribute(54, "class", "d-lg-none");
        __builder.OpenElement(55, "div");
        __builder.AddAttribute(56, "class", "container-fluid e-bigger menu-app");
        // SfMenu gets its entries declaratively, from the nested MenuItems and MenuItem components
        // in ChildContent, since no item list is passed as a parameter. The type argument MenuItem
        // is the menu's item model type.
        __builder.OpenComponent<Syncfusion.Blazor.Navigations.SfMenu<Syncfusion.Blazor.Navigations.MenuItem>>(57);
        // CssClass adds menu-sm-app-item to the menu's root element so the stylesheet can target
        // this menu.
        __builder.AddComponentParameter(58, "CssClass", "menu-sm-app-item");
        // EnableScrolling lets the menu scroll when its items overflow the available width.
        // TypeCheck only pins the literal to the bool parameter type and passes it through
        // unchanged.
        __builder.AddComponentParameter(59, "EnableScrolling", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
        // ShowItemOnClick makes submenus open on tap or click instead of on hover, which is the
        // usable mode on touch screens.
        __builder.AddComponentParameter(60, "ShowItemOnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
        // ChildContent holds a single MenuItems collection. Each AuthorizeView inside it adds
        // MenuItem entries to that collection according to the user's roles.
        __builder.AddAttribute(61, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<Syncfusion.Blazor.Navigations.MenuItems>(62);
            __builder2.AddAttribute(63, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                // Mobile counterpart of the first desktop gate, again for Controller or PlatForm.
                __builder3.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(64);
                __builder3.AddComponentParameter(65, "Roles", "Controller, PlatForm");
                __builder3.AddAttribute(66, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    // Top-level mobile items carry only an icon class and no Text, so the bar
                    // shows icons only. Real-Time navigates directly through its Url and has no
                    // children.
                    __builder4.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(67);
                    __builder4.AddComponentParameter(68, "IconCss", "i-menu-realtime");
                    __builder4.AddComponentParameter(69, "Url", "/RealTime");
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(70, "\n                        ");
                    // Controladoria has no Url. Selecting it only opens the submenu declared
                    // through its own ChildContent and MenuItems.
                    __builder4.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(71);
                    __builder4.AddComponentParameter(72, "IconCss", "i-menu-controladoria");
                    __builder4.AddAttribute(73, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.OpenComponent<Syncfusion.Blazor.Navigations.MenuItems>(74);
                        __builder5.AddAttribute(75, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                        {
                            // Submenu entries set IconCss, Url and Text. The icon classes match
                            // the i-menu-* classes on the desktop dropdown items, so both layouts
                            // share the same styles. Orçamento leaves out the parenthetical
                            // subtitle shown on desktop.
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(76);
                            __builder6.AddComponentParameter(77, "IconCss", "i-menu-orcamento");
                            __builder6.AddComponentParameter(78, "Url", "/Orcamento");
                            __builder6.AddComponentParameter(79, "Text", "Orçamento");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(80, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(81);
                            __builder6.AddComponentParameter(82, "IconCss", "i-menu-mt-comercial");
                            __builder6.AddComponentParameter(83, "Url", "/Monitoramento/Comercial");
                            __builder6.AddComponentParameter(84, "Text", "Monitoramento Comercial");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(85, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(86);
                            __builder6.AddComponentParameter(87, "IconCss", "i-menu-limitecompra");
                            __builder6.AddComponentParameter(88, "Url", "/Monitoramento/LimiteCompra");
                            __builder6.AddComponentParameter(89, "Text", "Limite de Compras");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(90, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(91);
                            __builder6.AddComponentParameter(92, "IconCss", "i-menu-flutuacaolimite");
                            __builder6.AddComponentParameter(93, "Url", "/Monitoramento/LimiteCompra/Flutuacao");
                            __builder6.AddComponentParameter(94, "Text", "Flutuação do Limite de Compras");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(95, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(96);
                            __builder6.AddComponentParameter(97, "IconCss", "i-menu-mt-financeiro");
                            __builder6.AddComponentParameter(98, "Url", "/Monitoramento/Financeiro");
                            __builder6.AddComponentParameter(99, "Text", "Monitoramento Financeiro");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(100, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(101);
                            __builder6.AddComponentParameter(102, "IconCss", "i-menu-metricas");
                            __builder6.AddComponentParameter(103, "Url", "/Monitoramento/Metrica");
                            __builder6.AddComponentParameter(104, "Text", "Métricas");
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    // Closes the Controladoria item after its ChildContent fragment. Real-Time was
                    // closed earlier, so the two are siblings in the top-level list.
                    __builder4.CloseComponent();
                })));
                __builder3.AddAttribute(105, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    // Fallback for users outside Controller and PlatForm. The two icons still
                    // appear but have no Url and no children, unlike the desktop fallback, which
                    // links to the upgrade page.
                    __builder4.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(106);
                    __builder4.AddComponentParameter(107, "IconCss", "i-menu-realtime");
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(108, "\n                        ");
                    __builder4.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(109);
                    __builder4.AddComponentParameter(110, "IconCss", "i-menu-controladoria ");
                    __builder4.CloseComponent();
                })));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(111, "\n                ");
                // Analytics gate, with the same roles as the desktop Analytics block.
                __builder3.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(112);
                __builder3.AddComponentParameter(113, "Roles", "Analytics, PlatForm");
                __builder3.AddAttribute(114, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    // Analytics parent, icon only. Its six children below mirror the desktop
                    // Analytics dropdown.
                    __builder4.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(115);
                    __builder4.AddComponentParameter(116, "IconCss", "i-menu-analytics");
                    __builder4.AddAttribute(117, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.OpenComponent<Syncfusion.Blazor.Navigations.MenuItems>(118);
                        __builder5.AddAttribute(119, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                        {
                            // Every route sits under /Analytics/Dashboard, one per analysis
                            // dimension, in the desktop order.
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(120);
                            __builder6.AddComponentParameter(121, "IconCss", "i-menu-an-loja");
                            __builder6.AddComponentParameter(122, "Url", "/Analytics/Dashboard/Loja");
                            __builder6.AddComponentParameter(123, "Text", "Análise por Loja");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(124, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(125);
                            __builder6.AddComponentParameter(126, "IconCss", "i-menu-an-merca");
                            __builder6.AddComponentParameter(127, "Url", "/Analytics/Dashboard/Mercadologico");
                            __builder6.AddComponentParameter(128, "Text", "Análise por Mercadológico");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(129, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(130);
                            __builder6.AddComponentParameter(131, "IconCss", "i-menu-an-produto");
                            __builder6.AddComponentParameter(132, "Url", "/Analytics/Dashboard/Produto");
                            __builder6.AddComponentParameter(133, "Text", "Análise por Produtos");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(134, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(135);
                            __builder6.AddComponentParameter(136, "IconCss", "i-menu-an-compra");
                            __builder6.AddComponentParameter(137, "Url", "/Analytics/Dashboard/Compra");
                            __builder6.AddComponentParameter(138, "Text", "Análise de Compras");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(139, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(140);
                            __builder6.AddComponentParameter(141, "IconCss", "i-menu-an-fornecedor");
                            __builder6.AddComponentParameter(142, "Url", "/Analytics/Dashboard/Fornecedor");
                            __builder6.AddComponentParameter(143, "Text", "Análise de Fornecedores");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(144, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(145);
                            __builder6.AddComponentParameter(146, "IconCss", "i-menu-an-perda-quebra");
                            __builder6.AddComponentParameter(147, "Url", "/Analytics/Dashboard/EstoquePerda");
                            __builder6.AddComponentParameter(148, "Text", "Análise de Estoque Perda/Quebra");
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                })));
                __builder3.AddAttribute(149, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    // Users without the roles see only the Analytics icon, with no Url and no
                    // submenu.
                    __builder4.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(150);
                    __builder4.AddComponentParameter(151, "IconCss", "i-menu-analytics");
                    __builder4.CloseComponent();
                })));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(152, "\n                ");
                // Apuração gate, for Controller or PlatForm.
                __builder3.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(153);
                __builder3.AddComponentParameter(154, "Roles", "Controller, PlatForm");
                __builder3.AddAttribute(155, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(156);
                    // Mobile parents use icon classes where the desktop layout uses img tags.
                    // Changing a group's icon therefore touches both the stylesheet and the image
                    // files.
                    __builder4.AddComponentParameter(157, "IconCss", "i-menu-apuracoes");
                    __builder4.AddAttribute(158, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.OpenComponent<Syncfusion.Blazor.Navigations.MenuItems>(159);
                        __builder5.AddAttribute(160, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                        {
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(161);
                            __builder6.AddComponentParameter(162, "IconCss", "i-menu-entradadado");
                            __builder6.AddComponentParameter(163, "Url", "/EntradaDado");
                            __builder6.AddComponentParameter(164, "Text", "Entrada de Dados");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(165, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(166);
                            __builder6.AddComponentParameter(167, "IconCss", "i-menu-av-gerencial");
                            __builder6.AddComponentParameter(168, "Url", "/Demonstrativo/Gerencial");
                            __builder6.AddComponentParameter(169, "Text", "Demonstrativo Gerencial");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(170, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(171);
                            __builder6.AddComponentParameter(172, "IconCss", "i-menu-av-financeiro");
                            __builder6.AddComponentParameter(173, "Url", "/Demonstrativo/Financeiro");
                            __builder6.AddComponentParameter(174, "Text", "Demonstrativo Financeiro");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(175, "\n                                ");
                            // The horizontal demonstrativos reuse the icon classes of the
                            // gerencial and financeiro demonstrativos above them.
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(176);
                            __builder6.AddComponentParameter(177, "IconCss", "i-menu-av-gerencial");
                            __builder6.AddComponentParameter(178, "Url", "/Demonstrativo/Horizontal/Gerencial");
                            __builder6.AddComponentParameter(179, "Text", "Demonstrativo Horizontal Gerencial");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(180, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(181);
                            __builder6.AddComponentParameter(182, "IconCss", "i-menu-av-financeiro");
                            __builder6.AddComponentParameter(183, "Url", "/Demonstrativo/Horizontal/Financeiro");
                            __builder6.AddComponentParameter(184, "Text", "Demonstrativo Horizontal Financeiro");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(185, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(186);
                            __builder6.AddComponentParameter(187, "IconCss", "i-menu-dashboard");
                            __builder6.AddComponentParameter(188, "Url", "/Dashboard");
                            __builder6.AddComponentParameter(189, "Text", "Dashboard");
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                })));
                __builder3.AddAttribute(190, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    // Icon-only placeholder for users without the roles.
                    __builder4.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(191);
                    __builder4.AddComponentParameter(192, "IconCss", "i-menu-apuracoes");
                    __builder4.CloseComponent();
                })));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(193, "    \n                ");
                // Unlike desktop, the whole Configurações parent sits inside an AuthorizeView, and
                // both branches render it. Authorized users get nine children and others get six.
                // This reproduces the desktop list, where only three entries are gated.
                __builder3.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(194);
                __builder3.AddComponentParameter(195, "Roles", "Controller, PlatForm");
                __builder3.AddAttribute(196, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(197);
                    __builder4.AddComponentParameter(198, "IconCss", "i-menu-configuracoes");
                    __builder4.AddAttribute(199, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.OpenComponent<Syncfusion.Blazor.Navigations.MenuItems>(200);
                        __builder5.AddAttribute(201, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                        {
                            // Nine entries in the desktop order: Lojas, then the three
                            // role-restricted ones, then the five shown to everyone.
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(202);
                            __builder6.AddComponentParameter(203, "IconCss", "i-menu-cf-lojas");
                            __builder6.AddComponentParameter(204, "Url", "/Loja");
                            __builder6.AddComponentParameter(205, "Text", "Lojas");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(206, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(207);
                            // Grupo de Contas, Plano de Contas and Config. Dashboard appear only
                            // in this branch.
                            __builder6.AddComponentParameter(208, "IconCss", "i-menu-cf-grupoconta");
                            __builder6.AddComponentParameter(209, "Url", "/GrupoConta");
                            __builder6.AddComponentParameter(210, "Text", "Grupo de Contas");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(211, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(212);
                            __builder6.AddComponentParameter(213, "IconCss", "i-menu-cf-planoconta");
                            __builder6.AddComponentParameter(214, "Url", "/PlanoConta");
                            __builder6.AddComponentParameter(215, "Text", "Plano de Contas");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(216, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(217);
                            __builder6.AddComponentParameter(218, "IconCss", "i-menu-cf-dashboard");
                            __builder6.AddComponentParameter(219, "Url", "/Dashboard/Configuracao");
                            __builder6.AddComponentParameter(220, "Text", "Config. Dashboard");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(221, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(222);
                            __builder6.AddComponentParameter(223, "IconCss", "i-menu-cf-mercadologico");
                            __builder6.AddComponentParameter(224, "Url", "/Mercadologico");
                            __builder6.AddComponentParameter(225, "Text", "Mercadológicos");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(226, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(227);
                            __builder6.AddComponentParameter(228, "IconCss", "i-menu-cf-indicador");
                            __builder6.AddComponentParameter(229, "Url", "Indicadores");
                            __builder6.AddComponentParameter(230, "Text", "Indicadores");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(231, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(232);
                            __builder6.AddComponentParameter(233, "IconCss", "i-menu-cf-parametros");
                            __builder6.AddComponentParameter(234, "Url", "/Setting");
                            __builder6.AddComponentParameter(235, "Text", "Parâmetros");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(236, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(237);
                            __builder6.AddComponentParameter(238, "IconCss", "i-menu-cf-usuarios");
                            __builder6.AddComponentParameter(239, "Url", "/Usuario");
                            __builder6.AddComponentParameter(240, "Text", "Usuários e Permissões");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(241, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(242);
                            __builder6.AddComponentParameter(243, "IconCss", "i-menu-cf-log");
                            __builder6.AddComponentParameter(244, "Url", "/TimeLog");
                            __builder6.AddComponentParameter(245, "Text", "Log Transações");
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                })));
                // Fallback Configurações for users outside Controller and PlatForm: the same
                // parent icon with a submenu that lacks the three restricted entries. Any entry
                // added to the shared part of Configurações must go into both this list and the
                // one above.
                __builder3.AddAttribute(246, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((Microsoft.AspNetCore.Components.Authorization.AuthenticationState context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(247);
                    __builder4.AddComponentParameter(248, "IconCss", "i-menu-configuracoes");
                    __builder4.AddAttribute(249, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.OpenComponent<Syncfusion.Blazor.Navigations.MenuItems>(250);
                        __builder5.AddAttribute(251, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                        {
                            // Same route and caption as the matching authorized entry. Renaming
                            // the Lojas route means editing it in three places: here, in the
                            // authorized mobile list and in the desktop dropdown.
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(252);
                            __builder6.AddComponentParameter(253, "IconCss", "i-menu-cf-lojas");
                            __builder6.AddComponentParameter(254, "Url", "/Loja");
                            __builder6.AddComponentParameter(255, "Text", "Lojas");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(256, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(257);
                            __builder6.AddComponentParameter(258, "IconCss", "i-menu-cf-mercadologico");
                            __builder6.AddComponentParameter(259, "Url", "/Mercadologico");
                            __builder6.AddComponentParameter(260, "Text", "Mercadológicos");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(261, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(262);
                            __builder6.AddComponentParameter(263, "IconCss", "i-menu-cf-indicador");
                            __builder6.AddComponentParameter(264, "Url", "Indicadores");
                            __builder6.AddComponentParameter(265, "Text", "Indicadores");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(266, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(267);
                            __builder6.AddComponentParameter(268, "IconCss", "i-menu-cf-parametros");
                            __builder6.AddComponentParameter(269, "Url", "/Setting");
                            __builder6.AddComponentParameter(270, "Text", "Parâmetros");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(271, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(272);
                            __builder6.AddComponentParameter(273, "IconCss", "i-menu-cf-usuarios");
                            __builder6.AddComponentParameter(274, "Url", "/Usuario");
                            __builder6.AddComponentParameter(275, "Text", "Usuários e Permissões");
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(276, "\n                                ");
                            __builder6.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(277);
                            __builder6.AddComponentParameter(278, "IconCss", "i-menu-cf-log");
                            __builder6.AddComponentParameter(279, "Url", "/TimeLog");
                            __builder6.AddComponentParameter(280, "Text", "Log Transações");
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                })));
                // Closes the last AuthorizeView. All four mobile role blocks now sit inside the
                // one MenuItems collection.
                __builder3.CloseComponent();
            }
            ));
            // Closes the MenuItems collection, which is the only child of the SfMenu.
            __builder2.CloseComponent();
        }
        ));
        // Closes the SfMenu, then the inner container div and the outer d-lg-none wrapper, in that
        // nesting order.
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        // Static empty div placed after both menus and present at every screen size. Its look
        // comes entirely from the background-main class.
        __builder.AddMarkupContent(281, "\n\n<div class=\"background-main\"></div>\n\n");
        // Footer shown to every user at every width, outside all role checks.
        __builder.OpenElement(282, "div");
        __builder.AddAttribute(283, "class", "footer");
        // AppVersion is rendered with no parameters, so whatever it shows comes from the component
        // itself.
        __builder.OpenComponent<Pelrifen.UI.Web.Components.AppVersion>(284);
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
