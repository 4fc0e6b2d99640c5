// Stand-in for the hospital's server: `dotnet run --project stubs/Api -- --urls http://127.0.0.1:5080`
SyveRio.Api.ApiServer.Build(args).Run();
