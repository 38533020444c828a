/*
 * Contract for starting, stopping and checking a foreground service.
 */
namespace LantaNia;

public interface IForegroundService
{
    void Start();
    void Stop();
    bool IsRunning();
}
