/*
 * Builds two pieces of the workspace edit form into a caller-supplied RenderTreeBuilder. One is
 * the system prompt text area, and the other is the embedder settings block: an info alert, a
 * provider drop-down, and inputs for model name, API base URL and API key. Every input is bound
 * two ways to a property of EditingEntity through a Value, ValueChanged and ValueExpression
 * triple. Rendering reads the current value, each edit writes it back, and the expression tells
 * validation which property the field belongs to. Both methods only append frames, so the caller
 * decides where in the tree they land.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.AIManagement.Blazor.Pages;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.AIManagement.Localization;
using Microsoft.JSInterop;

using Ixtetor.AIManagement.Workspaces;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces
{
    public partial class Workspaces : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, System.Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
    {
        /// <summary>
        /// Emits a label followed by a five-row MemoInput as siblings at the builder's current
        /// position. Unlike the embedder fields below, it opens no Field or Validation of its own,
        /// so any wrapping must already be open around the call.
        /// </summary>
        private void RenderSystemPromptFieldContent(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder) {
            // The integer passed to each builder call is the frame's sequence number, which
            // Blazor's diff uses to match frames between renders. It must stay fixed for this call
            // site, because changing or reusing one makes the diff treat frames as new or
            // mismatched.
            builder.OpenComponent<global::Blazorise.FieldLabel>(813);
            builder.AddAttribute(814, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                // The label text is whatever L returns for the key "SystemPrompt", re-read on
                // every render.
                __builder11.AddContent(815, L["SystemPrompt"]);
            }
            ));
            builder.CloseComponent();
            // Literal whitespace markup only spaces the label from the input. It is emitted as its
            // own frame between the two components.
            builder.AddMarkupContent(816, "\r\n                                        ");
            builder.OpenComponent<global::Blazorise.MemoInput>(817);
            // TypeCheck only forces the argument to the parameter's declared type (here int?) at
            // compile time. The value passed through is 5.
            builder.AddComponentParameter(818, "Rows", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<int>>(5));
            builder.AddComponentParameter(819, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(EditingEntity.SystemPrompt));
            // Each edit assigns the new string to EditingEntity.SystemPrompt. Because the callback
            // is created with this as receiver, the page re-renders afterwards and the next render
            // reads the updated value back.
            builder.AddComponentParameter(820, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => EditingEntity.SystemPrompt = __value, EditingEntity.SystemPrompt))));
            // The lambda is not evaluated for its value here. It identifies
            // EditingEntity.SystemPrompt as the field, so validation results can be tied to this
            // input.
            builder.AddComponentParameter(821, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => EditingEntity.SystemPrompt));
            // BuildValidationErrorFeedback is handed over as the input's feedback fragment. It is
            // rendered where the MemoInput places feedback, not here.
            builder.AddAttribute(822, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)BuildValidationErrorFeedback);
            builder.CloseComponent();
        }

        /// <summary>
        /// Appends the embedder section in a fixed order: alert, provider select, model name, API
        /// base URL, then API key. Each of the last four sits in its own Validation and Field, so
        /// each one validates and shows messages independently.
        /// </summary>
        private void RenderEmbedderSettings(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder) {
            builder.OpenComponent<global::Blazorise.Alert>(828);
            builder.AddComponentParameter(829, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Blazorise.Color>(global::Blazorise.Color.Info));
            // Visible is the constant true, so the info alert is shown on every render regardless
            // of the entity's state.
            builder.AddComponentParameter(830, "Visible", true);
            builder.AddAttribute(831, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                __builder9.OpenComponent<global::Blazorise.AlertMessage>(832);
                __builder9.AddAttribute(833, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                    // The alert body is the text L returns for "EmbedderTooltip", nested inside an
                    // AlertMessage within the Alert.
                    __builder10.AddContent(834, L["EmbedderTooltip"]);
                }
                ));
                __builder9.CloseComponent();
            }
            ));
            builder.CloseComponent();
            builder.AddMarkupContent(835, "\r\n                                ");
            builder.OpenComponent<global::Blazorise.Validation>(836);
            // LH.Localize is cast to the Func<string, IEnumerable<string>, string> shape that
            // Validation's MessageLocalizer expects. The same delegate is passed to every
            // Validation in this method.
            builder.AddComponentParameter(837, "MessageLocalizer", (global::System.Func<string, global::System.Collections.Generic.IEnumerable<string>, string>)LH.Localize);
            builder.AddAttribute(838, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                __builder9.OpenComponent<global::Blazorise.Field>(839);
                __builder9.AddAttribute(840, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                    __builder10.OpenComponent<global::Blazorise.FieldLabel>(841);
                    __builder10.AddAttribute(842, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                        __builder11.AddContent(843, L["EmbedderProvider"]);
                    }
                    ));
                    __builder10.CloseComponent();
                    __builder10.AddMarkupContent(844, "\r\n                                        ");
                    // The drop-down is a Select<string> bound to EditingEntity.EmbedderProvider.
                    // Unlike the text inputs it gets no Feedback fragment, so no feedback content
                    // is passed for it here.
                    __builder10.OpenComponent<global::Blazorise.Select<string>>(845);
                    __builder10.AddComponentParameter(846, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(EditingEntity.EmbedderProvider));
                    // Choosing an option writes that option's string value into EmbedderProvider.
                    // Picking the placeholder therefore writes string.Empty.
                    __builder10.AddComponentParameter(847, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => EditingEntity.EmbedderProvider = __value, EditingEntity.EmbedderProvider))));
                    __builder10.AddComponentParameter(848, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => EditingEntity.EmbedderProvider));
                    __builder10.AddAttribute(849, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                        // The first option has value string.Empty and shows "-- ", then
                        // L["Select"], then " --". When EmbedderProvider is string.Empty this
                        // placeholder is the selected option.
                        __Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces.Workspaces.TypeInference.CreateSelectItem_8(__builder11, 850, 851, string.Empty, 852, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                            __builder12.AddContent(853, "-- ");
                            __builder12.AddContent(854, L["Select"]);
                            __builder12.AddContent(855, " --");
                        }
                        ));
                        // Adds one option per entry of EmbedderProvidersData, with Provider as the
                        // value and DisplayName as the text. For example, two entries give three
                        // options including the placeholder. The collection must be non-null at
                        // render time, since foreach over null throws. The options carry no key,
                        // so between renders they are matched by position.
                        foreach (var provider in EmbedderProvidersData) {
                            // Sequence numbers 856 to 859 repeat on every loop pass. This is
                            // allowed because they mark the same source position, and entries are
                            // told apart by their order.
                            __Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces.Workspaces.TypeInference.CreateSelectItem_9(__builder11, 856, 857, provider.Provider, 858, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                __builder12.AddContent(859, provider.DisplayName);
                            }
                            ));
                        }
                    }
                    ));
                    __builder10.CloseComponent();
                }
                ));
                __builder9.CloseComponent();
            }
            ));
            builder.CloseComponent();
            builder.AddMarkupContent(860, "\r\n                                ");
            builder.OpenComponent<global::Blazorise.Validation>(861);
            builder.AddComponentParameter(862, "MessageLocalizer", (global::System.Func<string, global::System.Collections.Generic.IEnumerable<string>, string>)LH.Localize);
            builder.AddAttribute(863, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                __builder9.OpenComponent<global::Blazorise.Field>(864);
                __builder9.AddAttribute(865, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                    __builder10.OpenComponent<global::Blazorise.FieldLabel>(866);
                    __builder10.AddAttribute(867, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                        __builder11.AddContent(868, L["EmbedderModelName"]);
                    }
                    ));
                    __builder10.CloseComponent();
                    __builder10.AddMarkupContent(869, "\r\n                                        ");
                    // A single-line TextInput bound to EditingEntity.EmbedderModelName. It follows
                    // the same Value, ValueChanged and ValueExpression pattern as the system
                    // prompt, with the same feedback fragment.
                    __builder10.OpenComponent<global::Blazorise.TextInput>(870);
                    __builder10.AddComponentParameter(871, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(EditingEntity.EmbedderModelName));
                    // Each edit stores the typed string into EmbedderModelName and triggers a
                    // re-render of this page.
                    __builder10.AddComponentParameter(872, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => EditingEntity.EmbedderModelName = __value, EditingEntity.EmbedderModelName))));
                    __builder10.AddComponentParameter(873, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => EditingEntity.EmbedderModelName));
                    __builder10.AddAttribute(874, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)BuildValidationErrorFeedback);
                    __builder10.CloseComponent();
                }
                ));
                __builder9.CloseComponent();
            }
            ));
            builder.CloseComponent();
            builder.AddMarkupContent(876, "\r\n                                ");
            builder.OpenComponent<global::Blazorise.Validation>(877);
            builder.AddComponentParameter(878, "MessageLocalizer", (global::System.Func<string, global::System.Collections.Generic.IEnumerable<string>, string>)LH.Localize);
            builder.AddAttribute(879, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                __builder9.OpenComponent<global::Blazorise.Field>(880);
                __builder9.AddAttribute(881, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                    __builder10.OpenComponent<global::Blazorise.FieldLabel>(882);
                    __builder10.AddAttribute(883, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                        __builder11.AddContent(884, L["EmbedderApiBaseUrl"]);
                    }
                    ));
                    __builder10.CloseComponent();
                    __builder10.AddMarkupContent(885, "\r\n                                        ");
                    // A single-line TextInput bound to EditingEntity.EmbedderApiBaseUrl. The value
                    // is stored as typed, and nothing here parses it or checks its form.
                    __builder10.OpenComponent<global::Blazorise.TextInput>(886);
                    __builder10.AddComponentParameter(887, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(EditingEntity.EmbedderApiBaseUrl));
                    // Each edit writes the text into EmbedderApiBaseUrl. Any checks on it come
                    // from the validation tied to the expression below.
                    __builder10.AddComponentParameter(888, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => EditingEntity.EmbedderApiBaseUrl = __value, EditingEntity.EmbedderApiBaseUrl))));
                    __builder10.AddComponentParameter(889, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => EditingEntity.EmbedderApiBaseUrl));
                    __builder10.AddAttribute(890, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)BuildValidationErrorFeedback);
                    __builder10.CloseComponent();
                }
                ));
                __builder9.CloseComponent();
            }
            ));
            builder.CloseComponent();
            builder.AddMarkupContent(892, "\r\n                                ");
            builder.OpenComponent<global::Blazorise.Validation>(893);
            builder.AddComponentParameter(894, "MessageLocalizer", (global::System.Func<string, global::System.Collections.Generic.IEnumerable<string>, string>)LH.Localize);
            builder.AddAttribute(895, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                __builder9.OpenComponent<global::Blazorise.Field>(896);
                __builder9.AddAttribute(897, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                    __builder10.OpenComponent<global::Blazorise.FieldLabel>(898);
                    __builder10.AddAttribute(899, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                        __builder11.AddContent(900, L["EmbedderApiKey"]);
                    }
                    ));
                    __builder10.CloseComponent();
                    __builder10.AddMarkupContent(901, "\r\n                                        ");
                    // Unlike the other fields, the API key input is not built here. The Addons
                    // component's children come entirely from RenderEmbedderApiKeyAddons, which
                    // must keep a void(RenderTreeBuilder) signature to convert to a
                    // RenderFragment.
                    __builder10.OpenComponent<global::Blazorise.Addons>(902);
                    __builder10.AddAttribute(903, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)RenderEmbedderApiKeyAddons);
                    __builder10.CloseComponent();
                }
                ));
                __builder9.CloseComponent();
            }
            ));
            // Closes the last Validation. Every Open call in this method is paired with a Close at
            // the same nesting level, which the builder needs for a well-formed tree.
            builder.CloseComponent();
        }
    }
}
