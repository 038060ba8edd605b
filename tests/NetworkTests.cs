using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class NetworkTests
{
    [Fact]
    public void HostKeepsTheReadyConnectionUntilItStops()
    {
        Engine.NewScene();
        var network = new GameObject("NetworkManager");
        var manager = network.AddComponent<MatchNetworkManager>();
        var controller = manager.networkController = network.AddComponent<NetworkController>();
        network.SetActive(true);

        manager.StartHost();
        Assert.True(controller.readyConnections[0].isReady);

        manager.StopHost();
        Assert.Empty(controller.readyConnections);
    }
}
