/*
 * Checks how the reply envelope decoded from JSON reports success and data, and that request
 * parameter objects built with a uid expose it and serialize it under the "uid" key.
 */
using PrilaTec.Net;
using PrilaTec.Net.Params;
using PrilaTec.Net.Response;
using PrilaTec.Utility;
using Xunit;

namespace PrilaTec.Tests
{
    /// <summary>
    /// The server's reply envelope and the uid a request form carries.
    /// </summary>
    public class ServerReplyTests
    {
        [Fact]
        public void ReplyIsSuccessOnlyForStatusOneAndHasDataOnlyWithData()
        {
            // Status "1" with a data object gives both IsSuccess and HasData, and the nested login
            // fields decode, including the boolean.
            var ok = JSONHelper.DeserializeObject<ResponseResult<ResponseLogin>>("{\"status\":\"1\",\"data\":{\"uid\":\"u1\",\"trueName\":\"T\",\"showDomainCode\":true}}");
            Assert.True(ok.IsSuccess);
            Assert.True(ok.HasData);
            Assert.Equal("u1", ok.data.uid);
            Assert.True(ok.data.showDomainCode);

            // A success without a data object has HasData false.
            var empty = JSONHelper.DeserializeObject<ResponseResult<ResponseLogin>>("{\"status\":\"1\"}");
            Assert.True(empty.IsSuccess);
            Assert.False(empty.HasData);

            // Status "0" is a failure, and HasData stays false even though data is present, so
            // callers have to check success before reading data; the code field still decodes.
            var failed = JSONHelper.DeserializeObject<ResponseResult<ResponseLogin>>("{\"status\":\"0\",\"code\":\"10001004\",\"message\":\"m\",\"data\":{\"uid\":\"u\"}}");
            Assert.False(failed.IsSuccess);
            Assert.False(failed.HasData);
            Assert.Equal("10001004", failed.code);
        }

        [Fact]
        public void ParamsBuiltWithUidCarryItInTheFormField()
        {
            // One object of each parameter type that takes a uid, all built with "u1"; adding a
            // new such type here extends the check.
            ParamBase[] built =
            {
                new ParamActiveLibraryDevice("SN", "u1"),
                new ParamActiveConfLibraryDevice("SN", "u1", "30"),
                new ParamQueryClassList("u1"),
                new ParamQueryScheduleByClassAndDate("u1", "c", "s", "e", 1),
                new ParamSelectOrderList("u1", 1, 10),
                new ParamGetLibraryBooks("u1", "DOMAIN_SEARCH", "B1"),
                new ParamSelectLibraryBooks("u1", "t", "f", "s", "g", "", 1),
            };
            foreach (ParamBase param in built)
            {
                Assert.Equal("u1", param.uid);
                // Matched as a literal substring, so the serializer has to write the pair with no
                // spaces around the colon.
                Assert.Contains("\"uid\":\"u1\"", JSONHelper.JsonSerializer(param));
            }
        }
    }
}
