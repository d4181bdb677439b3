using context;
using Hangfire;
using hubs;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddDbContext<TestPlatformContext>(options => options.UseNpgsql(builder.Configuration.GetConnectionString("TestPlatform")));
builder.Services.AddControllers();
builder.Services.AddSignalR();
builder.Services.AddHangfire(configuration => configuration.UseInMemoryStorage());
builder.Services.AddHangfireServer();

var app = builder.Build();

// the migrations begin at RemodelAssignment, whose predecessors are gone, so an empty database gets the schema from the model
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<TestPlatformContext>().Database.EnsureCreated();
}

app.MapControllers();
app.MapHub<ResultHub>("/resultHub");

app.Run();
