/*
 * Runs KNmAcinr against the stub service over net.tcp on loopback, with a fresh host and client
 * for each test, and checks each member's forwarding through the lines the service logs. The
 * constructor opens the host on a free port and points the client at it. Most tests log in first,
 * because the stub refuses calls from a session without a user. Restart closes and reopens the
 * host at the same address, which drops the session. The last two tests use it to check which
 * members log in again and repeat the call, and which ones throw.
 */
using AppServer;
using KNmAcinrBD;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

public class KNmAcinrTests : IDisposable
{
    const string Service = "KNmAcinr";
    const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
    readonly string address;
    ServiceHost host;
    /// <summary>
    /// Each test gets its own client, since xUnit builds a new instance of this class for every
    /// test.
    /// </summary>
    readonly KNmAcinr server = new KNmAcinr();
    /// <summary>
    /// owner is passed by ref as OwnerData, and the tests check that it comes back as "own",
    /// unchanged.
    /// </summary>
    object owner = "own", dataOut;
    string error;

    public KNmAcinrTests()
    {
        // Listening on port 0 makes the OS pick a free port, and the listener is stopped at once
        // so that the service host can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        address = "localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        host = KNmAcinrService.Open(address, Service);
        server.Set_Appserver(address, Service);
    }

    public void Dispose()
    {
        host.Abort();
    }

    int Login(string password)
    {
        // The stub returns 1 with "password missing" for an empty password. Otherwise it records
        // "ana" as the session's user.
        return server.ProgramLogin(new object[] { "ana", password }, out dataOut, out error);
    }

    static string Last()
    {
        // Lines is static and filled from service threads, hence the lock. It also keeps lines
        // from earlier tests, so only its tail is checked.
        lock (KNmAcinrService.Lines)
        {
            return KNmAcinrService.Lines.Last();
        }
    }

    void Restart()
    {
        // The reopened host gives a new per-session service instance whose user is null, so every
        // call fails until the client logs in again.
        host.Close();
        host = KNmAcinrService.Open(address, Service);
    }

    [Fact]
    public void ProgramLogin_logs_the_session_in()
    {
        Assert.Equal(0, Login("secret"));
        Assert.Equal(new object[] { "ana" }, dataOut);
        Assert.Equal("", error);
        Assert.Equal("ana: ProgramLogin(ana)", Last());
    }

    [Fact]
    public void ProgramLogin_reports_a_refused_login_and_rejects_a_non_array()
    {
        Assert.Equal(1, Login(""));
        Assert.Equal("password missing", error);
        // A string instead of an object array is expected to fail inside the client as a
        // COMException.
        Assert.Throws<COMException>(() => server.ProgramLogin("ana", out dataOut, out error));
    }

    [Fact]
    public void ProgramLogin_returns_the_error_when_the_host_is_gone()
    {
        Login("secret");
        host.Close();
        Assert.Equal(1, Login("secret"));
        // With the host gone, the test expects an integer 0 in dataOut and some error text, not an
        // exception.
        Assert.Equal(0, dataOut);
        Assert.NotEmpty(error);
    }

    [Fact]
    public void AS_GetRecords_forwards_and_normalizes_its_input()
    {
        Login("secret");
        int recsOut;
        object ps = new object[] { 1, "two" };
        // The returned string is the stub's log line, so it shows the parameters as they arrived:
        // the array is logged as [1, two].
        Assert.Equal("ana: AS_GetRecords(prov, 5, 0, SELECT 1, [1, two])", server.AS_GetRecords("prov", 5, out recsOut, 0, "SELECT 1", ref ps, ref owner));
        Assert.Equal(5, recsOut);
        // Params comes back to the caller as an empty string, not as the array that was sent.
        Assert.Equal("", ps);
        Assert.Equal("own", owner);
        ps = DBNull.Value;
        // The stub's Text would log a null CommandText as null, so the empty field shows it was
        // sent as an empty string. DBNull Params show as [].
        Assert.Equal("ana: AS_GetRecords(prov, 1, 0, , [])", server.AS_GetRecords("prov", 1, out recsOut, 0, null, ref ps, ref owner));
        ps = 7;
        // A single non-array value, 7, arrives wrapped in a one-element array.
        Assert.Equal("ana: AS_GetRecords(prov, 1, 0, q, [7])", server.AS_GetRecords("prov", 1, out recsOut, 0, "q", ref ps, ref owner));
    }

    [Fact]
    public void AS_ApplyUpdates_turns_a_null_answer_into_DBNull()
    {
        Login("secret");
        int errorCount;
        // The stub returns null, and the client is expected to hand back DBNull. The stub's Array
        // branch logs the byte array as [1, 2].
        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("prov", new byte[] { 1, 2 }, 3, out errorCount, ref owner));
        Assert.Equal(0, errorCount);
        Assert.Equal("ana: AS_ApplyUpdates(prov, [1, 2], 3)", Last());
    }

    [Fact]
    public void AS_DataRequest_forwards_an_array()
    {
        Login("secret");
        Assert.Equal("ana: AS_DataRequest(prov, [a, 2])", server.AS_DataRequest("prov", new object[] { "a", 2 }));
    }

    [Fact]
    public void AS_DataRequest_and_Generic_send_DBNull_as_an_empty_string_and_reject_a_non_array()
    {
        Login("secret");
        Assert.Equal("ana: AS_DataRequest(prov, [])", server.AS_DataRequest("prov", DBNull.Value));
        // Generic echoes its input, so the count 1 and the single "" show that DBNull went out as
        // a one-element array holding an empty string. That also explains the [] logged for
        // AS_DataRequest.
        Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, dataOut);
        // A non-array value other than DBNull is expected to fail with InvalidCastException here,
        // whereas AS_GetRecords wraps a scalar Params.
        Assert.Throws<InvalidCastException>(() => server.AS_DataRequest("prov", "a"));
        Assert.Throws<InvalidCastException>(() => server.Generic("a", out dataOut));
    }

    [Fact]
    public void AS_GetProviderNames_forwards()
    {
        Login("secret");
        Assert.Equal("ana: AS_GetProviderNames()", server.AS_GetProviderNames());
    }

    [Fact]
    public void AS_GetParams_forwards()
    {
        Login("secret");
        Assert.Equal("ana: AS_GetParams(prov)", server.AS_GetParams("prov", ref owner));
        Assert.Equal("own", owner);
    }

    [Fact]
    public void AS_RowRequest_forwards()
    {
        Login("secret");
        Assert.Equal("ana: AS_RowRequest(prov, [7, 8], 2)", server.AS_RowRequest("prov", new byte[] { 7, 8 }, 2, ref owner));
    }

    [Fact]
    public void AS_Execute_forwards()
    {
        Login("secret");
        object ps = 5;
        server.AS_Execute("prov", "UPDATE t", ref ps, ref owner);
        Assert.Equal("ana: AS_Execute(prov, UPDATE t, 5)", Last());
        Assert.Equal(5, ps);
        Assert.Equal("own", owner);
    }

    [Fact]
    public void Generic_forwards()
    {
        Login("secret");
        Assert.Equal(2, server.Generic(new object[] { "x", 1 }, out dataOut));
        Assert.Equal(new object[] { "x", 1 }, dataOut);
        Assert.Equal("ana: Generic([x, 1])", Last());
    }

    [Fact]
    public void BuscarFechaServidor_returns_the_servers_date()
    {
        Login("secret");
        // The stub answers with DateTime.Now on the same machine, so a minute either way is ample
        // margin.
        Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidas_forwards()
    {
        Login("secret");
        server.ActualizarSalidas("P1");
        Assert.Equal("ana: ActualizarSalidas(P1)", Last());
    }

    [Fact]
    public void BuscarPathProgramaArreglo_forwards()
    {
        Login("secret");
        server.BuscarPathProgramaArreglo(new object[] { "prog" }, "p", "t", "u", out dataOut);
        // The stub appends the three strings to the program array, which shows that each argument
        // crossed over in order.
        Assert.Equal(new object[] { "prog", "p", "t", "u" }, dataOut);
    }

    [Fact]
    public void GenerarRMT_forwards()
    {
        Login("secret");
        Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
    }

    [Fact]
    public void AsignaEmpresa_forwards()
    {
        Login("secret");
        server.AsignaEmpresa(new object[] { "emp" });
        Assert.Equal("ana: AsignaEmpresa([emp])", Last());
    }

    [Fact]
    public void EjecutarSQL_forwards()
    {
        Login("secret");
        Assert.Equal(1, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "SELECT 1" }, dataOut);
        Assert.Equal("", error);
    }

    [Fact]
    public void Dispose_closes_the_channel()
    {
        Login("secret");
        server.Dispose();
        // After Dispose, any call is expected to fail as a COMException.
        Assert.Throws<COMException>(() => server.BuscarFechaServidor());
    }

    [Fact]
    public void A_call_before_login_carries_the_services_reason()
    {
        // Without a login, the stub's Log throws a FaultException, and its reason is expected to
        // become the COMException message.
        Assert.Equal("not logged in", Assert.Throws<COMException>(() => server.AS_GetProviderNames()).Message);
    }

    // Under Mono the first call on a channel whose host went away throws a TimeoutException.
    [Fact]
    public void Members_that_retry_on_a_timeout_reconnect_and_log_in_again()
    {
        int n;
        object ps = DBNull.Value;
        // Each of these calls must succeed right after a restart. AS_GetRecords returns its own
        // log line, so that line must be the last one logged.
        var calls = new Action[]
        {
            () => Assert.Equal(server.AS_GetRecords("prov", 1, out n, 0, "q", ref ps, ref owner), Last()),
            () => Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("prov", 1, 0, out n, ref owner)),
            () => Assert.Equal(1, server.EjecutarSQL(new object[] { "q" }, out dataOut, out error)),
        };
        Login("secret");
        foreach (var call in calls)
        {
            Restart();
            call();
            lock (KNmAcinrService.Lines)
            {
                // The line before the call's own log line must be a fresh ProgramLogin. That shows
                // the client logged in again on the new session before repeating the call.
                Assert.Equal("ana: ProgramLogin(ana)", KNmAcinrService.Lines[KNmAcinrService.Lines.Count - 2]);
            }
        }
    }

    [Fact]
    public void Other_members_report_a_timeout_with_the_inactivity_message()
    {
        object ps = 1;
        var calls = new Action[]
        {
            () => server.AS_DataRequest("prov", DBNull.Value),
            () => server.AS_GetProviderNames(),
            () => server.AS_GetParams("prov", ref owner),
            () => server.AS_RowRequest("prov", 1, 0, ref owner),
            () => server.AS_Execute("prov", "q", ref ps, ref owner),
            () => server.Generic(new object[] { 1 }, out dataOut),
            () => server.BuscarFechaServidor(),
            () => server.ActualizarSalidas("P1"),
            () => server.BuscarPathProgramaArreglo(new object[] { 1 }, "p", "t", "u", out dataOut),
            () => server.GenerarRMT(new object[] { 1 }),
            () => server.AsignaEmpresa(new object[] { 1 }),
        };
        Login("secret");
        foreach (var call in calls)
        {
            Restart();
            // Each of these members is expected to surface the timeout as a COMException whose
            // message starts with the exception type and ends with the Inactivity text.
            string message = Assert.Throws<COMException>(call).Message;
            Assert.StartsWith("System.TimeoutException", message);
            Assert.EndsWith(Inactivity, message);
            // The client is pointed at the host again and logged in, so the next call starts from
            // a working session before its own Restart.
            server.Set_Appserver(address, Service);
            Login("secret");
        }
    }
}
