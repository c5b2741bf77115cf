/*
 * Carries an Item number, an Origem text, an Id with its Descricao, and a PlanoContaId that may be
 * null.
 */
namespace Pelrifen.Domain.Dtos;

public class PlanoContaVincularDTO
{
    public int      Item { get; set; }
    public int?     PlanoContaId { get; set; }
    public string   Origem { get; set; }
    public int      Id { get; set; }
    public string   Descricao { get; set; }
}
