/*
 * Round-trips a SignetDataBase with one nested SignetSimple through Reflection's binary
 * serializer, its deep clone and its XML serializer. Then it checks the edge cases: empty XML
 * gives null, null or empty binary input throws, and DepthClone(null) throws
 * ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using Seal.SoftDog.Model;
using Xunit;

namespace SealSoftDog.Tests
{
    public class ReflectionTests
    {
        [Fact]
        public void BinaryAndXmlRoundTrips()
        {
            SignetDataBase data = new SignetDataBase
            {
                CorporationId = "330100000001",
                Signets = new List<SignetSimple> { new SignetSimple { SignetId = "1100000000001", SignetContent = "某某公司公章", SignetType = "1" } }
            };
            SignetDataBase fromBinary = (SignetDataBase)Reflection.BinaryDesrialize(Reflection.BinarySerialize(data), typeof(SignetDataBase));
            Assert.Equal("某某公司公章", fromBinary.Signets[0].SignetContent);
            SignetDataBase clone = (SignetDataBase)Reflection.DepthClone(data);
            // NotSame shows the clone copies the nested list items instead of sharing them with
            // the original.
            Assert.NotSame(data.Signets[0], clone.Signets[0]);
            Assert.Equal("330100000001", clone.CorporationId);

            SignetDataBase fromXml = (SignetDataBase)Reflection.XmlDesrialize(Reflection.XmlSerialize(data), typeof(SignetDataBase));
            Assert.Equal("1100000000001", fromXml.Signets[0].SignetId);
            Assert.Equal("某某公司公章", fromXml.Signets[0].SignetContent);

            // Empty XML returns null instead of throwing, unlike an empty byte array given to
            // BinaryDesrialize.
            Assert.Null(Reflection.XmlDesrialize("", typeof(SignetDataBase)));
            Assert.Throws<Exception>(() => Reflection.BinarySerialize(null));
            Assert.Throws<Exception>(() => Reflection.BinaryDesrialize(new byte[0], typeof(SignetDataBase)));
            Assert.Throws<ArgumentNullException>(() => Reflection.DepthClone(null));
        }
    }
}
