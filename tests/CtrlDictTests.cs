/*
 * Runs the example host in memory and drives the control dictionary's HTTP API end to end. Host
 * points its app at a new temporary SQLite file, so EnsureCreated seeds fresh rows. Host.User
 * builds clients that sign in through the X-User-Id and X-FuncRes headers. The theory repeats the
 * same paging, not-found, edit and read-back checks for each of the three control types. The facts
 * cover a request with no user, a user without the edit resource, the pre-run that adds function
 * resources, and the front-end files.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using FenbeRen.CtrlDict.WebApi.Auths.Ctrls;
using FenbeRen.One.FuncResources;

namespace FenbeRen.CtrlDict.Tests;

public class Host : WebApplicationFactory<Program>
{
    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.UseSetting("ConnectionStrings:CtrlDict", $"Data Source={Path.GetTempFileName()}");

    /// <summary>
    /// The default grants PAGE and EDIT but not READ. X-User-Name is never sent, so the Name claim
    /// is an empty string.
    /// </summary>
    public HttpClient User(string funcRes = "ctrls/ctrl:PAGE,ctrls/ctrl:EDIT")
    {
        var client = CreateClient();
        client.DefaultRequestHeaders.Add("X-User-Id", "1");
        client.DefaultRequestHeaders.Add("X-FuncRes", funcRes);
        return client;
    }
}

/// <summary>
/// IClassFixture shares one Host, and so one database, across every test here; each theory row
/// edits a different type's order.* item, so the rows do not disturb each other.
/// </summary>
public class CtrlDictTests : IClassFixture<Host>
{
    private readonly Host _host;

    public CtrlDictTests(Host host) => _host = host;

    private async Task<JsonElement> Json(Task<HttpResponseMessage> resp) => JsonDocument.Parse(await (await resp).Content.ReadAsStringAsync()).RootElement;

    private Task<HttpResponseMessage> Edit(HttpClient client, string ctrls, string json) =>
        client.PostAsync($"api/ctrls/{ctrls}/Edit", new StringContent(json, Encoding.UTF8, "application/json"));

    [Theory]
    [InlineData("CtrlFlags", "order.open", "value", "false", "true")]
    [InlineData("CtrlRegisters", "order.prefix", "value", "\"NO\"", "\"SN\"")]
    [InlineData("CtrlCounters", "order.no", "current", "1000", "1001")]
    public async Task Pages_Details_Edit(string ctrls, string code, string field, string oldValue, string newValue)
    {
        var user = _host.User();
        // The seed gives each type exactly one code containing "site", so the filtered total is
        // expected to be 1.
        var filtered = await Json(user.GetAsync($"api/ctrls/{ctrls}/Pages?code=site"));
        Assert.Equal(1, filtered.GetProperty("total").GetInt32());
        // With two rows and pageSize 1, page 2 is expected to hold the order.* item.
        var paged = await Json(user.GetAsync($"api/ctrls/{ctrls}/Pages?current=2&pageSize=1"));
        Assert.Equal(2, paged.GetProperty("total").GetInt32());
        Assert.Equal(code, paged.GetProperty("data")[0].GetProperty("code").GetString());

        Assert.Equal("404", (await Json(user.GetAsync($"api/ctrls/{ctrls}/Details?code=none"))).GetProperty("errorCode").GetString());
        // Builds a body such as {"code":"none","current":1001}; the test expects success to be
        // false.
        Assert.False((await Json(Edit(user, ctrls, $"{{\"code\":\"none\",\"{field}\":{newValue}}}"))).GetProperty("success").GetBoolean());

        var edited = await Json(Edit(user, ctrls, $"{{\"code\":\"{code}\",\"{field}\":{newValue}}}"));
        // GetRawText compares JSON text, so string values keep their quotes, as in "\"NO\"".
        Assert.Equal(oldValue, edited.GetProperty("data").GetProperty("oldValue").GetRawText());
        var details = await Json(user.GetAsync($"api/ctrls/{ctrls}/Details?code={code}"));
        Assert.Equal(newValue, details.GetProperty("data").GetProperty(field).GetRawText());
    }

    [Fact]
    public async Task NoUser_Is401_UserWithoutEdit_Is403()
    {
        // A client with no X-User-Id makes HeaderAuthHandler return NoResult, and the test expects
        // 401. A user holding only PAGE is expected to get 403 on Edit.
        Assert.Equal(HttpStatusCode.Unauthorized, (await _host.CreateClient().GetAsync("api/ctrls/CtrlFlags/Pages")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await Edit(_host.User("ctrls/ctrl:PAGE"), "CtrlFlags", "{}")).StatusCode);
    }

    [Fact]
    public async Task Start_AddsFuncResources_Once()
    {
        using var scope = _host.Services.CreateScope();
        // Runs the pre-run directly in a new scope. The store is a singleton keyed by UniqueName,
        // so adding a name again returns an error instead of a second entry.
        await new CtrlsAuthHostPreRun().DoAsync(scope.ServiceProvider);
        foreach (var name in new[] { "ctrls/ctrl:PAGE", "ctrls/ctrl:READ", "ctrls/ctrl:EDIT" })
        {
            Assert.Equal(1, (await scope.ServiceProvider.GetRequiredService<IFuncResourceRepo>().LoadResourceByUniqueNameAsync(name)).ParentId);
        }
    }

    [Fact]
    public async Task MfeStatics_ServesIndex() =>
        Assert.Contains("<html", await _host.CreateClient().GetStringAsync("mfe.fenberen.ctrldict/index.html"));
}
