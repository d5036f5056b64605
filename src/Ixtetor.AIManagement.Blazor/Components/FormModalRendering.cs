/*
 * Builds Blazorise modal markup in code for the pages' render builders. BuildFormModalContent
 * nests a Form inside ModalContent and fills it with a header holding the title and a close
 * button, then the caller's body and footer. BuildTabPanel wraps content in a named TabPanel.
 */
using System;
using System.Threading.Tasks;
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Ixtetor.AIManagement.Blazor;

/// <summary>
/// The form modal that the pages' builders share: a header with the title and a close button, the body and the footer.
/// </summary>
internal static class FormModalRendering
{
    public static void BuildFormModalContent(RenderTreeBuilder builder, object receiver, string title, Func<Task> close,
        RenderFragment body, RenderFragment footer, ModalSize size = ModalSize.Default)
    {
        // Each call site keeps its own constant sequence number, which Blazor's diffing uses to
        // match frames between renders; a new frame needs a new number.
        builder.OpenComponent<ModalContent>(0);
        // Only a Large modal is centered.
        builder.AddComponentParameter(1, "Centered", size == ModalSize.Large);
        builder.AddComponentParameter(2, "Size", size);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Form>(4);
            content.AddAttribute(5, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<ModalHeader>(6);
                form.AddAttribute(7, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<ModalTitle>(8);
                    header.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, title)));
                    header.CloseComponent();
                    header.OpenComponent<CloseButton>(11);
                    // The callback is created against receiver, so the receiving component handles
                    // the click and re-renders after close completes.
                    header.AddComponentParameter(12, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(receiver, close));
                    header.CloseComponent();
                }));
                form.CloseComponent();
                form.OpenComponent<ModalBody>(13);
                form.AddAttribute(14, "ChildContent", body);
                form.CloseComponent();
                form.OpenComponent<ModalFooter>(15);
                form.AddAttribute(16, "ChildContent", footer);
                form.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public static void BuildTabPanel(RenderTreeBuilder builder, string name, RenderFragment content)
    {
        builder.OpenComponent<TabPanel>(0);
        builder.AddComponentParameter(1, "Name", name);
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
    }
}
