/*
 * Stored procedure calls (001): parameters filled from a name/value table (Execute and Fill need
 * SQL Server, which does not run here), and the retry policy ending in RetryFailedException, at once
 * when the server error is not a busy one.
 */
using System;
using System.Collections;
using System.Data;
using System.Net;
using System.Net.Sockets;
using Zennotia.CalApp.Common;
using Xunit;

namespace MyVScan.Tests
{
    public class CommonStoredProcedureTests
    {
        /// <summary>
        /// Allows three tries and counts waits instead of sleeping, so the tests run at once and
        /// can check whether a wait happened. The loop below shows numberOfTrials growing by one
        /// per AddError.
        /// </summary>
        class TriesPolicy : RetryPolicy
        {
            public int Waits;
            public override bool CanRetry() { return numberOfTrials < 3; }
            public override void Wait() { Waits++; }
        }

        /// <summary>
        /// Parameter names carry the @ prefix, while the tables and IsDBNull use the bare names.
        /// </summary>
        static StoredProcedureAdapter Adapter()
        {
            StoredProcedureAdapter sp = new StoredProcedureAdapter();
            sp.Command.CommandText = "SaveUnit";
            sp.Command.Parameters.Add("@Id", SqlDbType.Int);
            sp.Command.Parameters.Add("@Name", SqlDbType.NVarChar, 50);
            sp.Command.Parameters.Add("@RowVersion", SqlDbType.Timestamp);
            sp.Command.Parameters.Add("@Note", SqlDbType.NVarChar, 50);
            sp.Command.Parameters.Add("@NewId", SqlDbType.Int).Direction = ParameterDirection.Output;
            return sp;
        }

        [Fact]
        public void FillParametersPlusConvertsToTheParameterTypes()
        {
            byte[] version = { 0, 0, 0, 0, 0, 0, 7, 209 };
            StoredProcedureAdapter sp = Adapter();
            // Given a value first so the test can see it reset.
            sp.Command.Parameters["@Note"].Value = "stale";

            // Trace: the string 42 becomes an int, the int 5 becomes a string, and the byte array
            // is kept as the same object. The Extra key, which matches no parameter, causes no
            // exception.
            Assert.False(sp.FillParametersPlus(new Hashtable { { "Id", "42" }, { "Name", 5 }, { "RowVersion", version }, { "Extra", 1 } }));
            Assert.Equal(42, sp.Command.Parameters["@Id"].Value);
            Assert.Equal("5", sp.Command.Parameters["@Name"].Value);
            Assert.Same(version, sp.Command.Parameters["@RowVersion"].Value);
            Assert.True(sp.IsDBNull("Note"));      // missing from the table: reset, reported by false
        }

        [Fact]
        public void NonNumericValueForIntParameterThrows()
        {
            ArgumentException e = Assert.Throws<ArgumentException>(() => Adapter().FillParametersPlus(new Hashtable { { "Id", "abc" } }));
            // ParamName is the table's key, without the @.
            Assert.Equal("Id", e.ParamName);
        }

        [Fact]
        public void RetryPolicyGivesRetryFailedExceptionAfterItsLastTry()
        {
            TriesPolicy policy = new TriesPolicy();
            // Trace: each pass records "try n", with n the waits so far, so three passes give try
            // 0, try 1 and try 2 before CanRetry turns false.
            while (policy.CanRetry())
            {
                policy.AddError(new TimeoutException("try " + policy.Waits));
                policy.Wait();
            }
            RetryFailedException e = policy.GetError();
            policy.Reset();

            Assert.Equal(3, e.NumberOfTrial);
            Assert.Equal("try 2", e.AllExceptions[2].Message);
            Assert.Equal(3, e.AllFailTimes.Length);
            Assert.StartsWith("Retry failed after 3 trials.", e.ToString());
            // GetError was taken before Reset; after Reset, a new error shows no trials.
            Assert.Equal(0, policy.GetError().NumberOfTrial);
        }

        [Fact]
        public void ServerErrorThatIsNotBusyEndsTheRetriesAtOnce()
        {
            // Binding port 0 and then stopping yields a port with nothing listening, so the
            // connection is refused. Connect Timeout=1 keeps the failure short.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            StoredProcedureAdapter sp = Adapter();
            sp.ConnectionString = "Data Source=tcp:localhost," + port + ";Connect Timeout=1";
            TriesPolicy policy = new TriesPolicy();

            RetryFailedException e = Assert.Throws<RetryFailedException>(() => sp.ExecuteNonQuery(policy));
            // One trial, the SqlException and no wait show that the refused connection was not
            // treated as a busy server and was not retried.
            Assert.Equal(1, e.NumberOfTrial);
            Assert.IsType<System.Data.SqlClient.SqlException>(e.AllExceptions[0]);
            Assert.Equal(0, policy.Waits);
        }
    }
}
