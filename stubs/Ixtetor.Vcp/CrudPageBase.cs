// Stand-in for the Ixtetor.Vcp CRUD page base, written from the project's callers: it pages the list
// through AppService.GetListAsync, and creates, updates and deletes through the app service, with the
// create and edit modals, their validations, the permission checks of the policy names and the breadcrumb.
using Blazorise;
using Blazorise.DataGrid;
using Ixtetor.Vcp.Application.Dtos;
using Ixtetor.Vcp.Application.Services;
using Ixtetor.Vcp.AspNetCore.Components;
using Ixtetor.Vcp.BlazoriseUI.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace Ixtetor.Vcp.BlazoriseUI;

public class BreadcrumbItem
{
    public string Text { get; set; }
    public string? Url { get; set; }
    public object? Icon { get; set; }

    public BreadcrumbItem(string text, string? url = null, object? icon = null)
    {
        Text = text;
        Url = url;
        Icon = icon;
    }
}

public abstract class VcpCrudPageBase<TAppService, TGetOutputDto, TGetListOutputDto, TKey, TGetListInput, TCreateInput, TUpdateInput>
    : VcpComponentBase
    where TAppService : ICrudAppService<TGetOutputDto, TGetListOutputDto, TKey, TGetListInput, TCreateInput, TUpdateInput>
    where TGetListOutputDto : EntityDto<TKey>
    where TGetListInput : new()
    where TCreateInput : class, new()
    where TUpdateInput : class, new()
{
    [Inject]
    protected TAppService AppService { get; set; } = default!;

    protected IReadOnlyList<TGetListOutputDto> Entities { get; set; } = [];
    protected int? TotalCount { get; set; }
    protected int PageSize { get; set; } = 10;
    protected int CurrentPage { get; set; } = 1;
    protected string? CurrentSorting { get; set; }
    protected TGetListInput GetListInput { get; set; } = new();

    protected TCreateInput NewEntity { get; set; } = new();
    protected TUpdateInput EditingEntity { get; set; } = new();
    protected TKey EditingEntityId { get; set; } = default!;

    protected Modal? CreateModal { get; set; }
    protected Modal? EditModal { get; set; }
    protected Validations? CreateValidationsRef { get; set; }
    protected Validations? EditValidationsRef { get; set; }
    protected DataGrid<TGetListOutputDto>? DataGridRef { get; set; }
    protected DataGridEntityActionsColumn<TGetListOutputDto>? EntityActionsColumn { get; set; }

    protected List<BreadcrumbItem> BreadcrumbItems { get; } = new();

    protected string? CreatePolicyName { get; set; }
    protected string? UpdatePolicyName { get; set; }
    protected string? DeletePolicyName { get; set; }
    public bool HasCreatePermission { get; set; }
    public bool HasUpdatePermission { get; set; }
    public bool HasDeletePermission { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await SetPermissionsAsync();
        await SetBreadcrumbItemsAsync();
        await SetToolbarItemsAsync();
    }

    protected virtual ValueTask SetToolbarItemsAsync()
    {
        return ValueTask.CompletedTask;
    }

    protected virtual async Task SetPermissionsAsync()
    {
        HasCreatePermission = await IsGrantedOrNoPolicyAsync(CreatePolicyName);
        HasUpdatePermission = await IsGrantedOrNoPolicyAsync(UpdatePolicyName);
        HasDeletePermission = await IsGrantedOrNoPolicyAsync(DeletePolicyName);
    }

    private async Task<bool> IsGrantedOrNoPolicyAsync(string? policyName)
    {
        return string.IsNullOrEmpty(policyName) || await AuthorizationService.IsGrantedAsync(policyName);
    }

    protected virtual Task CheckCreatePolicyAsync() => CheckPolicyAsync(CreatePolicyName);

    protected virtual Task CheckUpdatePolicyAsync() => CheckPolicyAsync(UpdatePolicyName);

    protected virtual Task CheckDeletePolicyAsync() => CheckPolicyAsync(DeletePolicyName);

    /// Throws when the signed-in user lacks the policy (the callers show it through HandleErrorAsync).
    private async Task CheckPolicyAsync(string? policyName)
    {
        if (!await IsGrantedOrNoPolicyAsync(policyName))
        {
            throw new UnauthorizedAccessException($"Authorization failed: the permission {policyName} is not granted.");
        }
    }

    protected virtual ValueTask SetBreadcrumbItemsAsync()
    {
        return ValueTask.CompletedTask;
    }

    protected virtual async Task GetEntitiesAsync()
    {
        if (GetListInput is PagedAndSortedResultRequestDto pagedInput)
        {
            pagedInput.Sorting = CurrentSorting;
            pagedInput.SkipCount = (CurrentPage - 1) * PageSize;
            pagedInput.MaxResultCount = PageSize;
        }

        var result = await AppService.GetListAsync(GetListInput);
        Entities = result.Items;
        TotalCount = (int)result.TotalCount;
    }

    protected virtual async Task SearchEntitiesAsync()
    {
        CurrentPage = 1;
        await GetEntitiesAsync();
        await InvokeAsync(StateHasChanged);
    }

    protected virtual async Task OnDataGridReadAsync(DataGridReadDataEventArgs<TGetListOutputDto> e)
    {
        CurrentSorting = string.Join(",", e.Columns
            .Where(c => c.SortDirection != SortDirection.Default)
            .Select(c => c.SortField + (c.SortDirection == SortDirection.Descending ? " DESC" : "")));
        CurrentPage = e.Page;
        PageSize = e.PageSize;
        await GetEntitiesAsync();
        await InvokeAsync(StateHasChanged);
    }

    protected virtual async Task OpenCreateModalAsync()
    {
        try
        {
            if (CreateValidationsRef != null)
            {
                await CreateValidationsRef.ClearAll();
            }

            await CheckCreatePolicyAsync();
            NewEntity = new TCreateInput();
            await InvokeAsync(StateHasChanged);
            if (CreateModal != null)
            {
                await CreateModal.Show();
            }
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual Task CloseCreateModalAsync()
    {
        NewEntity = new TCreateInput();
        return CreateModal?.Hide() ?? Task.CompletedTask;
    }

    protected virtual async Task CreateEntityAsync()
    {
        try
        {
            if (CreateValidationsRef != null && !await CreateValidationsRef.ValidateAll())
            {
                return;
            }

            await CheckCreatePolicyAsync();
            await AppService.CreateAsync(NewEntity);
            await GetEntitiesAsync();
            await CloseCreateModalAsync();
            await Notify.Success(L["SavedSuccessfully"]);
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual async Task OpenEditModalAsync(TGetListOutputDto entity)
    {
        try
        {
            if (EditValidationsRef != null)
            {
                await EditValidationsRef.ClearAll();
            }

            await CheckUpdatePolicyAsync();
            EditingEntityId = entity.Id;
            var entityDto = await AppService.GetAsync(EditingEntityId);
            EditingEntity = ObjectMapper.Map<TGetOutputDto, TUpdateInput>(entityDto);
            await InvokeAsync(StateHasChanged);
            if (EditModal != null)
            {
                await EditModal.Show();
            }
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual Task CloseEditModalAsync()
    {
        return EditModal?.Hide() ?? Task.CompletedTask;
    }

    protected virtual async Task UpdateEntityAsync()
    {
        try
        {
            if (EditValidationsRef != null && !await EditValidationsRef.ValidateAll())
            {
                return;
            }

            await CheckUpdatePolicyAsync();
            await AppService.UpdateAsync(EditingEntityId, EditingEntity);
            await GetEntitiesAsync();
            await CloseEditModalAsync();
            await Notify.Success(L["SavedSuccessfully"]);
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual async Task DeleteEntityAsync(TGetListOutputDto entity)
    {
        try
        {
            await CheckDeletePolicyAsync();
            await AppService.DeleteAsync(entity.Id);
            await GetEntitiesAsync();
            await Notify.Success(L["SuccessfullyDeleted"]);
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected virtual string GetDeleteConfirmationMessage(TGetListOutputDto entity)
    {
        return L["ItemWillBeDeletedMessage"];
    }
}
