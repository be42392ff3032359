/*
 * Returns an issued JWT with its creation time, a description and the issuer.
 */
using System;

namespace DTO.Responses
{
    public class AuthenticationResultDto
    {
        public string JWTToken { get; set; }

        public DateTime CreatedAt { get; set; }

        public string Description { get; set; }

        public string Issuer { get; set; }
    }
}
