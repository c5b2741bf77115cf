/*
 * Component code-behind whose only input is the required Modelo enum parameter.
 */
using Pelrifen.Domain.Enums;
using Microsoft.AspNetCore.Components;

namespace Pelrifen.UI.Web.Components;

public partial class Skeleton : ComponentBase
{
    [Parameter, EditorRequired] public ESkeletonModelo Modelo { get; set; }
}
