/*
 * Starts the WebAssembly app and mounts the Home component into the #app element.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Privivan.Blazor.Components.Example;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<Home>("#app");

await builder.Build().RunAsync();
