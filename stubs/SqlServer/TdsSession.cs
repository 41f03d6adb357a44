// Stand-in for Microsoft SQL Server (not the real server): one client connection, spoken in TDS 7.4
// as far as System.Data.SqlClient needs it, each statement handed to PostgreSQL.
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
	public class TdsSession
	{
		const int PacketSize = 4096;
		static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		static readonly DateTime Epoch = new DateTime(1900, 1, 1);
		static long s_Transactions;

		readonly NetworkStream m_Stream;
		readonly string m_PgConnStr;
		NpgsqlConnection m_Pg;
		NpgsqlTransaction m_Tx;
		long m_TxId;
		MemoryStream m_Out = new MemoryStream();

		public TdsSession(TcpClient client, string pgConnStr)
		{
			m_Stream = client.GetStream();
			m_PgConnStr = pgConnStr;
		}

		public void Run()
		{
			try
			{
				while (true)
				{
					byte type, status;
					byte[] msg = ReadMessage(out type, out status);
					if (msg == null)
						break;
					if ((status & 0x08) != 0 && m_Tx != null)
					{
						m_Tx.Rollback();
						m_Tx = null;
					}
					m_Out = new MemoryStream();
					switch (type)
					{
						case 0x12: PreLogin(); break;
						case 0x10: Login(); break;
						case 0x01: Batch(msg); break;
						case 0x03: Rpc(msg); break;
						case 0x0E: TransactionRequest(msg); break;
						case 0x06: Done(0xFD, 0x0020, 0, 0); break;
						default: Fail("unsupported TDS message " + type, 0xFD); break;
					}
					Send();
				}
			}
			catch (Exception ex)
			{
				// the client went away, or its session failed: end this connection only
				if (!(ex is IOException))
					Console.Error.WriteLine(ex.Message);
			}
			finally
			{
				if (m_Pg != null)
					m_Pg.Dispose();
				m_Stream.Dispose();
			}
		}

		byte[] ReadMessage(out byte type, out byte status)
		{
			MemoryStream body = new MemoryStream();
			byte[] header = new byte[8];
			type = 0; status = 0;
			bool first = true;
			do
			{
				if (!ReadExactly(header, 8))
					return null;
				if (first)
				{
					type = header[0];
					status = header[1];
					first = false;
				}
				int length = (header[2] << 8) | header[3];
				byte[] data = new byte[length - 8];
				if (!ReadExactly(data, data.Length))
					return null;
				body.Write(data, 0, data.Length);
				if (header[0] == 0x06)
					break;
			} while ((header[1] & 0x01) == 0);
			return body.ToArray();
		}

		bool ReadExactly(byte[] buf, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n = m_Stream.Read(buf, read, count - read);
				if (n == 0)
					return false;
				read += n;
			}
			return true;
		}

		void Send()
		{
			byte[] data = m_Out.ToArray();
			int offset = 0;
			byte packetId = 1;
			do
			{
				int chunk = Math.Min(PacketSize - 8, data.Length - offset);
				bool last = offset + chunk >= data.Length;
				byte[] packet = new byte[chunk + 8];
				packet[0] = 0x04;
				packet[1] = (byte)(last ? 0x01 : 0x00);
				packet[2] = (byte)((chunk + 8) >> 8);
				packet[3] = (byte)(chunk + 8);
				// The header bytes for the server process ID stay zero; SQL Server fills them with
				// the session's ID.
				packet[6] = packetId++;
				Buffer.BlockCopy(data, offset, packet, 8, chunk);
				m_Stream.Write(packet, 0, packet.Length);
				offset += chunk;
			} while (offset < data.Length);
		}

		// ---- writing tokens ----
		void B(int b) { m_Out.WriteByte((byte)b); }
		void U16(int v) { B(v); B(v >> 8); }
		void U32(long v) { U16((int)(v & 0xFFFF)); U16((int)(v >> 16)); }
		void U64(long v) { U32(v & 0xFFFFFFFF); U32(v >> 32); }
		void Bytes(byte[] b) { m_Out.Write(b, 0, b.Length); }
		void BVarChar(string s) { B(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

		void Done(int token, int status, int curCmd, long count)
		{
			B(token); U16(status); U16(curCmd); U64(count);
		}

		/// <summary>ENVCHANGE with B_VARBYTE values (collation, transaction descriptors).</summary>
		void EnvChange(int type, byte[] newValue, byte[] oldValue)
		{
			B(0xE3); U16(3 + newValue.Length + oldValue.Length); B(type);
			B(newValue.Length); Bytes(newValue);
			B(oldValue.Length); Bytes(oldValue);
		}

		/// <summary>ENVCHANGE with B_VARCHAR values (database, packet size).</summary>
		void EnvChange(int type, string newValue, string oldValue)
		{
			B(0xE3); U16(3 + 2 * (newValue.Length + oldValue.Length)); B(type);
			BVarChar(newValue);
			BVarChar(oldValue);
		}

		/// <summary>Replaces the reply with an ERROR token (class 16, so SqlClient raises SqlException) and a DONE with its error bit.</summary>
		void Fail(string message, int doneToken)
		{
			m_Out = new MemoryStream();
			byte[] msg = Encoding.Unicode.GetBytes(message);
			byte[] server = Encoding.Unicode.GetBytes("standin");
			B(0xAA); U16(4 + 1 + 1 + 2 + msg.Length + 1 + server.Length + 1 + 4);
			// Every error here has number 50000, state 1 and class 16, whatever went wrong; SQL
			// Server gives each error its own number and class.
			U32(50000); B(1); B(16);
			U16(message.Length); Bytes(msg);
			B(7); Bytes(server);
			B(0);
			U32(1);
			Done(doneToken, 0x0002, 0, 0);
		}

		// ---- login ----
		void PreLogin()
		{
			byte[] opts = { 0x00, 0x00, 26, 0x00, 6, 0x01, 0x00, 32, 0x00, 1, 0x02, 0x00, 33, 0x00, 1,
				0x03, 0x00, 34, 0x00, 4, 0x04, 0x00, 38, 0x00, 1, 0xFF };
			Bytes(opts);
			Bytes(new byte[] { 16, 0, 0x07, 0xD0, 0, 0 });  // version
			B(0x02);                                          // encryption not supported
			B(0x00);                                          // instance
			U32(0);                                           // thread id
			B(0x00);                                          // no MARS
		}

		/// <summary>
		/// Opens PostgreSQL and accepts the login without checking user name or password, and
		/// always reports the database crm; SQL Server checks the credentials and switches to the
		/// requested database.
		/// </summary>
		void Login()
		{
			m_Pg = new NpgsqlConnection(m_PgConnStr);
			m_Pg.Open();
			EnvChange(1, "crm", "master");
			EnvChange(7, Collation, new byte[0]);
			EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
			byte[] prog = Encoding.Unicode.GetBytes("Microsoft SQL Server");
			B(0xAD); U16(1 + 4 + 1 + prog.Length + 4);
			B(1); Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
			B(20); Bytes(prog);
			Bytes(new byte[] { 16, 0, 0x07, 0xD0 });
			Done(0xFD, 0, 0, 0);
		}

		// ---- transactions ----
		void TransactionRequest(byte[] msg)
		{
			int pos = BitConverter.ToInt32(msg, 0);
			int request = BitConverter.ToUInt16(msg, pos);
			byte[] descriptor = BitConverter.GetBytes(m_TxId);
			try
			{
				switch (request)
				{
					case 5:
						m_Tx = m_Pg.BeginTransaction();
						m_TxId = Interlocked.Increment(ref s_Transactions);
						EnvChange(8, BitConverter.GetBytes(m_TxId), new byte[0]);
						break;
					case 7:
						if (m_Tx != null) m_Tx.Commit();
						m_Tx = null;
						EnvChange(9, new byte[0], descriptor);
						break;
					case 8:
						if (m_Tx != null) m_Tx.Rollback();
						m_Tx = null;
						EnvChange(10, new byte[0], descriptor);
						break;
					// Other transaction requests, such as save points, fail here, and the
					// isolation level and name sent with a begin request are ignored; SQL Server
					// honours both.
					default:
						throw new NotSupportedException("transaction request " + request);
				}
				Done(0xFD, 0, 0, 0);
			}
			catch (Exception ex)
			{
				Fail(ex.Message, 0xFD);
			}
		}

		// ---- statements ----
		void Batch(byte[] msg)
		{
			int pos = BitConverter.ToInt32(msg, 0);
			string sql = Encoding.Unicode.GetString(msg, pos, msg.Length - pos);
			Execute(sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), false);
		}

		void Rpc(byte[] msg)
		{
			int pos = BitConverter.ToInt32(msg, 0);
			int nameLen = BitConverter.ToUInt16(msg, pos); pos += 2;
			string procName = null;
			// Any numbered procedure is run as sp_executesql here; SQL Server runs the procedure
			// the number names.
			if (nameLen == 0xFFFF)
				pos += 2;   // ProcID: sp_executesql
			else
			{
				procName = Encoding.Unicode.GetString(msg, pos, nameLen * 2);
				pos += nameLen * 2;
			}
			pos += 2;       // option flags
			string sql = null;
			Dictionary<string, object> named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			try
			{
				for (int index = 0; pos < msg.Length; index++)
				{
					int len = msg[pos++];
					string name = Encoding.Unicode.GetString(msg, pos, len * 2);
					pos += len * 2;
					// The output flag is ignored, so no output parameter values are ever sent
					// back.
					byte flags = msg[pos++];
					object value = ReadValue(msg, ref pos);
					if ((flags & 0x02) != 0)  // fDefaultValue: a null sent as no value, which SQL Server refuses
						throw new InvalidOperationException(procName != null
							? "Procedure or function '" + procName + "' expects parameter '" + name + "', which was not supplied."
							: "The parameterized query '" + sql + "' expects the parameter '" + name + "', which was not supplied.");
					if (procName != null || index >= 2)
						named[name] = value;
					else if (index == 0)
						sql = (string)value;  // sp_executesql: the statement, then the declarations
				}
			}
			catch (Exception ex)
			{
				Fail(ex.Message, 0xFE);
				return;
			}
			if (procName != null && !TSql.Procedures.TryGetValue(procName, out sql))
			{
				Fail("Could not find stored procedure '" + procName + "'.", 0xFE);
				return;
			}
			Execute(sql, named, true);
		}

		object ReadValue(byte[] msg, ref int pos)
		{
			byte type = msg[pos++];
			int len;
			switch (type)
			{
				case 0x26:  // INTN
					pos++;
					len = msg[pos++];
					pos += len;
					switch (len)
					{
						case 0: return DBNull.Value;
						case 1: return (int)msg[pos - 1];
						case 2: return (int)BitConverter.ToInt16(msg, pos - 2);
						case 4: return BitConverter.ToInt32(msg, pos - 4);
						default: return BitConverter.ToInt64(msg, pos - 8);
					}
				case 0x6D:  // FLTN
					pos++;
					len = msg[pos++];
					pos += len;
					if (len == 0) return DBNull.Value;
					return len == 4 ? BitConverter.ToSingle(msg, pos - 4) : BitConverter.ToDouble(msg, pos - 8);
				case 0x6F:  // DATETIMN
					pos++;
					len = msg[pos++];
					pos += len;
					if (len == 0) return DBNull.Value;
					if (len == 4)
						return Epoch.AddDays(BitConverter.ToUInt16(msg, pos - 4)).AddMinutes(BitConverter.ToUInt16(msg, pos - 2));
					return Epoch.AddDays(BitConverter.ToInt32(msg, pos - 8))
						.AddTicks((long)BitConverter.ToUInt32(msg, pos - 4) * 100000 / 3);
				case 0xE7:  // NVARCHAR
					int max = BitConverter.ToUInt16(msg, pos);
					pos += 2 + 5;
					if (max == 0xFFFF)
						return ReadPlp(msg, ref pos);
					len = BitConverter.ToUInt16(msg, pos);
					pos += 2;
					if (len == 0xFFFF) return DBNull.Value;
					pos += len;
					return Encoding.Unicode.GetString(msg, pos - len, len);
				case 0x63:  // NTEXT
					pos += 4 + 5;
					len = BitConverter.ToInt32(msg, pos);
					pos += 4;
					if (len < 0) return DBNull.Value;
					pos += len;
					return Encoding.Unicode.GetString(msg, pos - len, len);
				default:
					// Other parameter types, such as bit, decimal or binary, fail here; SQL Server
					// accepts them.
					throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
			}
		}

		static object ReadPlp(byte[] msg, ref int pos)
		{
			ulong total = BitConverter.ToUInt64(msg, pos);
			pos += 8;
			if (total == ulong.MaxValue) return DBNull.Value;
			MemoryStream data = new MemoryStream();
			while (true)
			{
				int chunk = BitConverter.ToInt32(msg, pos);
				pos += 4;
				if (chunk == 0) break;
				data.Write(msg, pos, chunk);
				pos += chunk;
			}
			return Encoding.Unicode.GetString(data.ToArray());
		}

		void Execute(string sql, Dictionary<string, object> parameters, bool rpc)
		{
			int doneToken = rpc ? 0xFF : 0xFD;
			try
			{
				Translated t = TSql.Translate(sql);
				using NpgsqlCommand cmd = new NpgsqlCommand(t.Sql, m_Pg);
				foreach (string name in t.ParamNames)
				{
					if (!parameters.TryGetValue(name, out object value))
						throw new InvalidOperationException("Must declare the scalar variable \"" + name + "\".");
					cmd.Parameters.Add(ToPg(value));
				}
				using NpgsqlDataReader dr = cmd.ExecuteReader();
				if (dr.FieldCount > 0)
				{
					// Only the first result set is sent; SQL Server sends one per statement of a
					// batch.
					long rows = WriteRows(dr);
					Done(doneToken, 0x0010 | (rpc ? 0x0001 : 0), 0xC1, rows);
				}
				else
					Done(doneToken, 0x0010 | (rpc ? 0x0001 : 0), 0xC3, Math.Max(dr.RecordsAffected, 0));
			}
			catch (Exception ex)
			{
				Fail(ex.Message, rpc ? 0xFE : 0xFD);
				return;
			}
			if (rpc)
			{
				// The return status is always 0; SQL Server returns the procedure's own value.
				B(0x79); U32(0);
				Done(0xFE, 0, 0xE0, 0);
			}
		}

		/// <summary>Strings go untyped, so PostgreSQL converts them where they are used, as SQL Server converts nvarchar.</summary>
		static NpgsqlParameter ToPg(object value)
		{
			NpgsqlParameter p = new NpgsqlParameter();
			p.Value = value;
			switch (value)
			{
				case int _: p.NpgsqlDbType = NpgsqlDbType.Integer; break;
				case long _: p.NpgsqlDbType = NpgsqlDbType.Bigint; break;
				case double _: p.NpgsqlDbType = NpgsqlDbType.Double; break;
				case float _: p.NpgsqlDbType = NpgsqlDbType.Real; break;
				case DateTime _: p.NpgsqlDbType = NpgsqlDbType.Timestamp; break;
				default: p.NpgsqlDbType = NpgsqlDbType.Unknown; break;
			}
			return p;
		}

		/// <summary>COLMETADATA and ROWs with SQL Server's types: int, nvarchar, datetime, float.</summary>
		long WriteRows(NpgsqlDataReader dr)
		{
			int n = dr.FieldCount;
			char[] kinds = new char[n];
			B(0x81); U16(n);
			for (int i = 0; i < n; i++)
			{
				Type ft = dr.GetFieldType(i);
				U32(0); U16(0x0001);
				// bigint columns go out as a 4-byte int, decimal as float, and all other types,
				// booleans included, as nvarchar text; SQL Server sends each column in its own
				// type.
				if (ft == typeof(int) || ft == typeof(long) || ft == typeof(short))
				{ kinds[i] = 'i'; B(0x26); B(4); }
				else if (ft == typeof(double) || ft == typeof(float) || ft == typeof(decimal))
				{ kinds[i] = 'f'; B(0x6D); B(8); }
				else if (ft == typeof(DateTime))
				{ kinds[i] = 'd'; B(0x6F); B(8); }
				else
				{ kinds[i] = 's'; B(0xE7); U16(8000); Bytes(Collation); }
				BVarChar(dr.GetName(i));
			}
			long rows = 0;
			while (dr.Read())
			{
				rows++;
				B(0xD1);
				for (int i = 0; i < n; i++)
				{
					bool isNull = dr.IsDBNull(i);
					switch (kinds[i])
					{
						case 'i':
							if (isNull) B(0); else { B(4); Bytes(BitConverter.GetBytes(Convert.ToInt32(dr.GetValue(i)))); }
							break;
						case 'f':
							if (isNull) B(0); else { B(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(dr.GetValue(i)))); }
							break;
						case 'd':
							if (isNull) B(0);
							else
							{
								DateTime v = dr.GetDateTime(i);
								long ticks = (long)Math.Round(v.TimeOfDay.Ticks * 3 / 100000.0);
								int days = (v.Date - Epoch).Days;
								if (ticks >= 300L * 86400) { ticks = 0; days++; }
								B(8); U32(days); U32(ticks);
							}
							break;
						default:
							if (isNull) U16(0xFFFF);
							else
							{
								byte[] s = Encoding.Unicode.GetBytes(Convert.ToString(dr.GetValue(i)));
								U16(s.Length); Bytes(s);
							}
							break;
					}
				}
			}
			return rows;
		}
	}
}
